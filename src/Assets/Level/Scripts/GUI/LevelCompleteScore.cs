/*
 * Animates the star row on the level-complete screen, filling one star per second up to Score out
 * of TotalStars and firing the coin event for each new star. Start shows every star empty. Update
 * waits until LevelCompleteTime sets the shared StartAnimation flag, then clears it once the count
 * reaches Score. Score is read here but never assigned in this class.
 */
using UnityEngine;
using UnityEngine.UI;
using Quest1.Level;

namespace Quest1.GUI
{
    public class LevelCompleteScore : MonoBehaviour {

        public static int TotalStars;
        public static int Score;
        public static bool StartAnimation;

        private Text text;
        private float curScore = 0;
        private int lastCurScore = 0;
    
        void Start()
        {
            text = gameObject.GetComponent<Text>();
            LevelManager.LevelData currentLvlData = ResourceManagerBehaviour.levelManager.GetCurrentLevelData();
            text.text = string.Format("{0}: -", LabelLocalization.GetTextScore());
        
            if (currentLvlData != null)
            {
                TotalStars = (int)currentLvlData.CoinsCount;
            }

            if (TotalStars > 0)
            {
                string stars = string.Format("{0}: ", LabelLocalization.GetTextScore());
                for (int i = 0; i < TotalStars; i++)
                {
                    stars += "☆ ";
                }

                text.text = stars;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!StartAnimation)
            {
                return;
            }

            if (TotalStars == 0)
            {
                return;
            }

            if (curScore < Score)
            {
                // curScore rises by elapsed real seconds, so one more star fills each second.
                curScore += Time.deltaTime;
            }

            int curScoreInt = (int)curScore;
            if (curScoreInt > Score)
            {
                curScoreInt = Score;
            }
        
            // lastCurScore makes the coin event fire once per new star, even when the animation
            // flag is set again later.
            if (curScoreInt > lastCurScore)
            {
                CommonEvents.OnCoinTrigger();
                lastCurScore = curScoreInt;
            }

            string stars = string.Format("{0}: ", LabelLocalization.GetTextScore());
            for (int i = 0; i < curScoreInt; i++)
            {
                stars += "★ ";
            }

            for (int i = curScoreInt; i < TotalStars; i++)
            {
                stars += "☆ ";
            }

            text.text = stars;
        
            // With Score 0 this ends on the first frame, leaving every star empty.
            if (curScoreInt == Score)
            {
                StartAnimation = false;
            }
        }
    }
}
