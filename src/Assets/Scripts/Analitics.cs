/*
 * Acts as a static gate for analytics: Provider returns a no-op stub while statistics are
 * disabled, and otherwise a lazily created Google Analytics provider. The enabled state is read
 * once from the PlayerPrefs key StatisticsOff and written back whenever Enabled changes. The
 * Google provider creates its GoogleAnalyticsV3 component on the first logging call and discards
 * every exception from its logging calls, so callers never see analytics failures.
 */
using UnityEngine;
public static class Analitics
{
    private static IAnaliticProvider _stub;
    private static IAnaliticProvider _provider;

    private static bool _enabled;

    static Analitics()
    {
        _stub = new AnaliticsStub();

        // Enabled unless the key exists with a positive value: StatisticsOff=1 disables, while 0
        // or a missing key enables.
        _enabled = !UnityEngine.PlayerPrefs.HasKey("StatisticsOff") ||  UnityEngine.PlayerPrefs.GetInt("StatisticsOff") <= 0;
    }

    public static bool Enabled
    {
        get { return _enabled; }
        set
        {
            // Only a real change writes and saves PlayerPrefs, so repeated assignments of the same
            // value cost nothing.
            if (_enabled != value)
            {
                _enabled = value;
                PlayerPrefs.SetInt("StatisticsOff", _enabled ? 0 : 1);
                PlayerPrefs.Save();
            }
        }
    }

    public static IAnaliticProvider Provider
    {
        get
        {
            // Checked on every access, so toggling Enabled takes effect on the next call without
            // discarding the cached provider.
            if (!_enabled)
                return _stub;

            if (_provider == null)
                _provider = new GoogleAnaliticsProvider();
            return _provider;
        }
    }
}

public class GoogleAnaliticsProvider : IAnaliticProvider
{
    private GoogleAnalyticsV3 _googleAnalytics;
    
    private GoogleAnalyticsV3 Instance
    {
        get
        {
            if (_googleAnalytics == null)
            {
                // Created on the first logging call, which adds a new GameObject to the current
                // scene at that moment.
                _googleAnalytics = Init();
            }
            return _googleAnalytics;
        }
    }

    private GoogleAnalyticsV3 Init()
    {
        var result = new GameObject("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
        result.androidTrackingCode = "YOUR_GA_TRACKING_ID";
        result.IOSTrackingCode = "YOUR_GA_TRACKING_ID";
        result.otherTrackingCode = "YOUR_GA_TRACKING_ID";
        result.productName = "Unreal Football";
        result.bundleIdentifier = "com.obritix.unrealfootball";
        result.bundleVersion = "1.0";
        Debug.Log(string.Format("BUNDLE {0}, VERSION {1}", result.bundleIdentifier, result.bundleVersion));
        return result;
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        // Any exception from the tracker is discarded, so a failing tracker never reaches the
        // caller.
        try
        {
            Instance.LogEvent(category, action, label, value);
        }
        catch
        {
        }
    }

    public void LogScreen(string title)
    {
        try
        {
            Instance.LogScreen(title);
        }
        catch
        {
        }
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        try
        {
            Instance.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
        }
        catch
        {
        }
    }
}

public class AnaliticsStub : IAnaliticProvider
{
    public void LogEvent(string category, string action, string label, long value)
    {

    }

    public void LogScreen(string screen)
    {

    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        
    }
}
