using System;
using GooglePlayGames;
#if UNITY_ANDROID
using GooglePlayGames.BasicApi;
#endif

using UnityEngine;

/// <summary>
/// Manager for Social Game functionality, such 
/// as Sign In to Google Play and posting scores.
/// </summary>
public class SocialGameManager {
    protected bool _isSignedIn;

    protected static SocialGameManager defaultManager = null;
    public static SocialGameManager DefaultManager {
        get {
            if (defaultManager == null) {
                defaultManager = new SocialGameManager();
				PlayGamesPlatform.Activate();
            }
            return defaultManager;
        }
    }

    /// <summary>
    /// game boards ids
    /// </summary>
    protected string MAIN_LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER"; 

    public bool isSignedIn { get { return _isSignedIn; } }

    /// <summary>
    /// Sign In to Google Play automatically if not yet signed in
    /// probably at the start of the app, or whenever appropriate.
    /// </summary>
    public void AutoSignInIfNeed(Action<bool> callback) {
        bool hasSignedIn = PlayerPrefs.HasKey("SocialSignIn") ? PlayerPrefs.GetInt("SocialSignIn") > 0 : false;
        bool needAutoSignedIn = false;
        if (hasSignedIn || needAutoSignedIn)
        {
            PlayerPrefs.SetInt("SocialSignInTry", 1);
            PlayerPrefs.Save();
            SignIn(callback);
        }       
    }

    /// <summary>
    /// Sign In to Google Play if not signed in.
    /// Can provide a callback to determine the
    /// sign in status.
    /// </summary>
    public void SignIn(Action<bool> callback) {
        if (isSignedIn) {
            callback(true);
            return;
        }                
        Social.localUser.Authenticate(success => {
            _isSignedIn = success;
            PlayerPrefs.SetInt("SocialSignIn", success ? 1 : 0);
            PlayerPrefs.Save();

            callback(success);
        });
    }

    /// <summary>
    /// Signs out of Google Play.
    /// </summary>
    public void SignOut() {
		PlayGamesPlatform.Instance.SignOut ();
        _isSignedIn = false;
        PlayerPrefs.SetInt("SocialSignIn", 0);
        PlayerPrefs.Save();
    }
	    
    /// <summary>
    /// Submits a leaderboard score to play games.
    /// </summary>
    public void PostLeaderboard(long score, string board) {
        if (isSignedIn) {
            Social.ReportScore(score, board, success => {	
            });
        }
    }

    /// <summary>
    /// Post to main leaderboard
    /// </summary>
    public void PostMainLeaderboard(long score) {
        PostLeaderboard(score, MAIN_LEADERBOARD_ID);
    }

    /// <summary>
    /// Show the main Leaderboard.
    /// </summary>
    public void ShowMainLeaderboard() {
        ShowLeaderboard(MAIN_LEADERBOARD_ID);
    }

    public void ShowLeaderboard(string board) {	
        if (isSignedIn) {

			PlayGamesPlatform.Instance.ShowLeaderboardUI(board);
        }        
    }

    public void ShowAllLeaderboards() {
        if (isSignedIn) {
            Social.ShowLeaderboardUI();
        }
    }
}
