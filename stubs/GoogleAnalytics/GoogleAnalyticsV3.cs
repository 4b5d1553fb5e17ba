// Stand-in for Google Analytics for Unity (GoogleAnalyticsV3), an analytics service that is not rebuilt:
// nothing is sent; the hits it is given are kept, in order, for whoever reads them.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;

	// stand-in only: every hit, as "kind|field|field..."
	public static readonly List<string> hits = new List<string>();

	public void LogEvent (string category, string action, string label, long value)
	{
		hits.Add(string.Join("|", "event", category, action, label, value));
	}

	public void LogScreen (string title)
	{
		hits.Add("screen|" + title);
	}

	public void LogTiming (string category, long interval, string name, string label)
	{
		hits.Add(string.Join("|", "timing", category, interval, name, label));
	}
}
