/*
 * When this form starts, it sets the saved NewChapterAvailable_menu flag to 0 and saves
 * preferences.
 */
using UnityEngine;
using Quest1.Level;
using Quest1;

namespace Quest1.GUI
{
    public class OpenedChapterFormCanvas : MonoBehaviour {

        // Use this for initialization
        void Start()
        {
            PlayerPrefs.SetInt("NewChapterAvailable_menu", 0);
            PlayerPrefs.Save();
        }
    }
}
