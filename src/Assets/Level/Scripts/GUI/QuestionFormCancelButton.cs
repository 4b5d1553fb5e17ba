/*
 * Closes the age question without an answer. It reactivates the four menu buttons hidden by
 * QuestionForm, hides the form and logs a cancel event to the Analitics provider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class QuestionFormCancelButton : MonoBehaviour
    {

        public GameObject QuestionForm;
        public GameObject Button2;
        public GameObject Button3;
        public GameObject Button6;
        public GameObject Button7;
        public GameObject Text;

        public void OnClick()
        {
            Button2.SetActive(true);
            Button3.SetActive(true);
            Button6.SetActive(true);
            Button7.SetActive(true);

            QuestionForm.SetActive(false);
            Analitics.Provider.LogEvent("Вопрос про возраст", "Отмена", string.Empty);
        }
    }
}
