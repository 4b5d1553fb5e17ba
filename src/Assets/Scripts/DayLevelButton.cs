/*
 * Makes the assigned day level current and loads the scene named by its "game_scene" value, or
 * "GameScene" when that value is missing.
 */
using UnityEngine;
using Quest1;

public class DayLevelButton : MonoBehaviour {

    public string DayLevelID;

    public void OnClick()
    {
        Quest1.ResourceManagerBehaviour.levelManager.SetCurrentLevelID(DayLevelID);
        var curLevelData = Quest1.ResourceManagerBehaviour.levelManager.GetCurrentLevelData();
        string gameScene = curLevelData.GetValue<string>("game_scene", "GameScene");
        Application.LoadLevel(gameScene);
    }
}
