using UnityEngine;

namespace Quest1.GUI
{
    /// <summary>
    /// Кнопка персонажа на сцене выбора персонажа: тап выбирает его в панели
    /// </summary>
    public class CharacterSelectionBoxButton : MonoBehaviour {

        public string CharacterID;

        void OnMouseUpAsButton()
        {
            CharacterButtonsCreator panel = gameObject.GetComponentInParent<CharacterButtonsCreator>();
            if (panel != null)
            {
                panel.PickCharacter(CharacterID);
            }
        }
    }
}
