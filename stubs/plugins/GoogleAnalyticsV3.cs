// Stand-in for the Google Analytics v3 plug-in: a component whose LogEvent prints each event.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>
    /// Prints the event instead of sending a hit to Google Analytics.
    /// </summary>
    public void LogEvent(EventHitBuilder builder)
    {
        Engine.Log("analytics " + builder.category + " / " + builder.action + " / " + builder.label + " / " + builder.value);
    }
}

public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;

    public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
}
