/// <summary>
/// Logs events, screen views and timings; an event's value is 0 when it is not given.
/// </summary>
public interface IAnaliticProvider
{
    void LogEvent(string category, string action, string label, long value = 0);

    void LogScreen(string title);

    void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel);
}
