// Stand-in for Google Play Games (GooglePlayGames), a sign-in and leaderboard service that is not rebuilt.
// Activate makes it Social.Active; sign-in answers as `signInAccepted` says (a test may refuse it); it
// keeps the scores reported per leaderboard and the leaderboard last shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		// stand-in only
		public static bool signInAccepted = true;
		public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
		public string shownLeaderboard;

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static PlayGamesPlatform Activate ()
		{
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get; private set; }

		public void Authenticate (Action<bool> callback)
		{
			authenticated = signInAccepted;
			// called at once, before Authenticate returns; the real sign-in answers later
			callback(authenticated);
		}

		public void SignOut () { authenticated = false; }

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (authenticated)
			{
				if (!scores.ContainsKey(board)) scores[board] = new List<long>();
				scores[board].Add(score);
			}
			callback(authenticated);
		}

		public void ShowLeaderboardUI () { ShowLeaderboardUI(null); }

		public void ShowLeaderboardUI (string board)
		{
			if (authenticated) shownLeaderboard = board ?? "all";
		}
	}
}
