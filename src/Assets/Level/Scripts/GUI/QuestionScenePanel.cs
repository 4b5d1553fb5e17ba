/*
 * Runs a two-step feedback dialog whose text appears in both labels. It starts by asking whether
 * the player likes the game, where Yes leads to a rating prompt and No to a prompt for mailing the
 * developer. In either second step, Yes opens the matching link and closes the panel, and No just
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class QuestionScenePanel : MonoBehaviour
    {

        enum QuestionState
        {
            Init,
            Rate,
            Mail
        }

        public GameObject Label;
        public GameObject Label2;

        private QuestionState state = QuestionState.Init;

        // Use this for initialization
        void Start()
        {
            SetTextToLabel(LabelLocalization.GetTextDoyoulike());
        }

        public void OnNoClick()
        {
            // No in the first step leads to the mail prompt, and in any later step it closes the
            // panel.
            if (state == QuestionState.Init)
            {
                state = QuestionState.Mail;
                StateChanged();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnYesClick()
        {
            if (state == QuestionState.Init)
            {
                state = QuestionState.Rate;
                StateChanged();
            }
            else if (state == QuestionState.Rate)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.unrealfootball");
                gameObject.SetActive(false);
            }
            else if (state == QuestionState.Mail)
            {
                Application.OpenURL("mailto:developer@mail.example?subject=ToRealFootballDevelopers&body=");
                gameObject.SetActive(false);
            }
        }

        void StateChanged()
        {
            if (state == QuestionState.Rate)
            {
                // StateChanged runs only after leaving Init, so any other state here means Mail.
                SetTextToLabel(LabelLocalization.GetTextRate());
            }
            else
            {
                SetTextToLabel(LabelLocalization.GetTextMaildev());
            }
        }

        void SetTextToLabel(string text)
        {
            // The chained assignment gives both labels the same text.
            Label.GetComponent<Text>().text =
            Label2.GetComponent<Text>().text = text;
        }
    }
}
