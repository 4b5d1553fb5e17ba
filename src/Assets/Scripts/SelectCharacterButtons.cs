/*
 * Menu buttons for entering the character selection scene and for returning to the main menu.
 */
using UnityEngine;
using Quest1.Character;
using Quest1.GUI;

public class SelectCharacterButtons : MonoBehaviour 
{

    public CharacterButtonsCreator charactersButtons;

    private static string firstOpenCharacterScene = "FirstOpenCharacterScene";

    public void SelectCharacterButton_Click()
    {
        // Only the key's existence matters, so the first-open event is logged once until the saved
        // preferences are cleared.
        if (!PlayerPrefs.HasKey(firstOpenCharacterScene))
        {
            PlayerPrefs.SetInt(firstOpenCharacterScene, 0);
            PlayerPrefs.Save();

            Analitics.Provider.LogEvent("Игровые события", "Первое открытие сцены выбора персонажа", string.Empty);
        }

        Application.LoadLevel("SelectCharacterScene");
    }

    public void BackToMenu_Click()
    {
        // Commits the chosen character before leaving, when a creator is assigned.
        if (charactersButtons != null)
        {
            charactersButtons.SetCurrentCharacter();
        }

        Application.LoadLevel("MainScene");
    }
}
