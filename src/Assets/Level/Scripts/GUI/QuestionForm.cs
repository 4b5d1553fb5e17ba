/*
 * Shows the age question form only once. On the first run, when the saved flag is missing or 1, it
 * writes 0 and hides four menu buttons, which the form's OK and Cancel buttons reactivate. On
 * later runs the form hides itself.
 */
using UnityEngine;

namespace Quest1.GUI
{
    public class QuestionForm : MonoBehaviour
    {

        public GameObject Button2;
        public GameObject Button3;
        public GameObject Button6;
        public GameObject Button7;

        // Use this for initialization
        void Start()
        {
            int show = PlayerPrefs.HasKey("QuestionOldFirst") ? PlayerPrefs.GetInt("QuestionOldFirst") : 1;
            if (show == 1)
            {
                PlayerPrefs.SetInt("QuestionOldFirst", 0);
                PlayerPrefs.Save();

                Button2.SetActive(false);
                Button3.SetActive(false);
                Button6.SetActive(false);
                Button7.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
