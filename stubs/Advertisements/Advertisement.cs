// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: no ad is shown;
// it remembers the placements it was asked to show and, as nobody watched, answers a rewarded video with
// Skipped unless a test's own call sets another result or an error.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// stand-in only: the placements shown, the next result, and an error the next Show raises
		public static readonly List<string> shown = new List<string>();
		public static ShowResult nextResult = ShowResult.Skipped;
		public static string nextError;

		public static bool isInitialized { get; private set; }

		public static void Initialize (string gameId, bool testMode) { isInitialized = true; }

		public static bool IsReady (string placementId) { return isInitialized; }

		public static void Show (string placementId) { Show(placementId, null); }

		public static void Show (string placementId, ShowOptions options)
		{
			if (nextError != null)
			{
				string error = nextError;
				nextError = null;
				throw new InvalidOperationException(error);
			}
			shown.Add(placementId);
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? nextResult : ShowResult.Failed);
		}
	}
}
