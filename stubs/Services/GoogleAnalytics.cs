// Stand-in for Google Analytics for Unity (GAv4): an event hit prints its category and action.
using UnityEngine;

/// <summary>
/// LogEvent only logs the builder's category and action, while the real GoogleAnalyticsV4 sends the
/// hit to Google Analytics.
/// </summary>
public class EventHitBuilder
{
    private string category = "";
    private string action = "";

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public string GetEventCategory()
    {
        return category;
    }

    public string GetEventAction()
    {
        return action;
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("Analytics event: " + builder.GetEventCategory() + " / " + builder.GetEventAction());
    }
}
