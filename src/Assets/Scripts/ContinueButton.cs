/*
 * Button handlers that load the chapter selection scene or the calendar scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueButton : MonoBehaviour {

    public void Click()
    {
        Application.LoadLevel("ChapterSelectScene");
    }

    public void DailyLvlClick()
    {
        Application.LoadLevel("CalendarScene");
    }
}
