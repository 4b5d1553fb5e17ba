/*
 * Closes the age question form, restores the four menu buttons and logs the chosen age range,
 * taken from the checkbox last clicked in QuestionOldCheckButton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class QuestionFormOKButton : MonoBehaviour
    {

        public GameObject QuestionForm;
        public GameObject Button2;
        public GameObject Button3;
        public GameObject Button6;
        public GameObject Button7;

        public void OnClick()
        {
            Button2.SetActive(true);
            Button3.SetActive(true);
            Button6.SetActive(true);
            Button7.SetActive(true);

            string buttonName = QuestionOldCheckButton.ButtonName;
            // Stays "?" when no checkbox was clicked or its name matches none of the four below.
            // Each known checkbox name maps to its age-range label.
            string option = "?";
            if (buttonName == "10CheckBox")
            {
                option = "меньше 10";
            }
            if (buttonName == "1020CheckBox")
            {
                option = "10-20";
            }
            if (buttonName == "2030CheckBox")
            {
                option = "20-30";
            }
            if (buttonName == "30CheckBox")
            {
                option = "больше 30";
            }

            QuestionForm.SetActive(false);
            Analitics.Provider.LogEvent("Вопрос про возраст", option, string.Empty);
        }
    }
}
