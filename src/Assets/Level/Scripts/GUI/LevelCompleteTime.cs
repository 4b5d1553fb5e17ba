/*
 * Counts the level's elapsed time up to GameSeconds at thirty game seconds per real second and
 * shows it as minutes and seconds. Once the count arrives, it starts the star animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quest1.GUI
{
    public class LevelCompleteTime : MonoBehaviour {

        public static int GameSeconds;

        private Text text;
        private float curSecf = 0;

        // Use this for initialization
        void Start()
        {
            text = gameObject.GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            int curSeconds = (int)curSecf; 

            if (curSeconds < GameSeconds)
            {
                // At 30 times real time, 90 seconds takes 3 s to count up.
                curSecf += Time.deltaTime * 30;
            }

            if (curSeconds > GameSeconds)
            {
                curSeconds = GameSeconds;
            }

            int min = curSeconds/60;
            int sec = curSeconds%60;

            // For example, 125 seconds shows as 2:05.
            text.text = string.Format("{0}: {1}:{2:00}", LabelLocalization.GetTextTime(), min, sec);

            if (curSeconds == GameSeconds)
            {
                LevelCompleteScore.StartAnimation = true;
            }
        }
    }
}
