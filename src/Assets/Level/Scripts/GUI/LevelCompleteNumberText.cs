/*
 * Shows the current level's number out of eight, taken from the text after the first underscore of
 * the level ID: "3_5" shows as 5/8, and an ID without an underscore is shown whole.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class LevelCompleteNumberText : MonoBehaviour
    {
        
        void Start()
        {
            Text comp = gameObject.GetComponent<Text>();
            string levelId = ResourceManagerBehaviour.levelManager.GetCurrentLevelID();
            int indexLvl = levelId.IndexOf('_');
            string levelNumber = indexLvl < 0 ? levelId : levelId.Substring(indexLvl + 1);
            comp.text = string.Format("{0}/8", levelNumber);
        }

    }
}
