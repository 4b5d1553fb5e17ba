using UnityEngine;

public class SocialGameInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// The score is posted whatever the sign-in result is. PostLeaderboard skips it when not
		// signed in.
		SocialGameManager.DefaultManager.AutoSignInIfNeed(success => {
			SocialGameManager.DefaultManager.PostMainLeaderboard(Quest1.ResourceManagerBehaviour.levelManager.CoinsOverallCount);
		});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
