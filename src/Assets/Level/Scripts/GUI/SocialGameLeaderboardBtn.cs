/*
 * Opens the main leaderboard, signing the player in first when needed.
 */
using UnityEngine;
using Quest1.Level;

namespace Quest1.GUI
{
    public class SocialGameLeaderboardBtn : MonoBehaviour {
        
        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClick()
        {
            // When already signed in, the board is shown without posting a score.
            if (SocialGameManager.DefaultManager.isSignedIn)
            {
                SocialGameManager.DefaultManager.ShowMainLeaderboard();
            }
            else
            {
                // After a successful sign-in, the overall coin count is posted before the
                // leaderboard opens. A failed sign-in does nothing.
                SocialGameManager.DefaultManager.SignIn((success) =>
                {
                    if (success)
                    {
                        SocialGameManager.DefaultManager.PostMainLeaderboard(ResourceManagerBehaviour.levelManager.CoinsOverallCount);
                        SocialGameManager.DefaultManager.ShowMainLeaderboard();
                    }
                });
            }
        }
    }
}
