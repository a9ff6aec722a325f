// Stand-in for the Google Analytics v4 plugin: a component that keeps the session state and the events it is given.
using System.Collections.Generic;

public class EventHitBuilder
{
    internal string category { get; private set; }
    internal string action { get; private set; }
    internal string label { get; private set; }
    internal long value { get; private set; }

    public EventHitBuilder()
    {
    }

    public EventHitBuilder SetEventCategory(string category)
    {
        this.category = category;
        return this;
    }

    public EventHitBuilder SetEventAction(string action)
    {
        this.action = action;
        return this;
    }

    public EventHitBuilder SetEventLabel(string label)
    {
        this.label = label;
        return this;
    }

    public EventHitBuilder SetEventValue(long value)
    {
        this.value = value;
        return this;
    }
}

public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
    // Every event logged, in order; the first `dispatched` of them have been sent by DispatchHits.
    internal readonly List<EventHitBuilder> events = new List<EventHitBuilder>();
    internal int dispatched;
    internal bool inSession;
    internal int sessionsStarted;
    internal int sessionsStopped;

    public void StartSession()
    {
        inSession = true;
        sessionsStarted++;
    }

    public void StopSession()
    {
        inSession = false;
        sessionsStopped++;
    }

    public void LogEvent(EventHitBuilder builder)
    {
        events.Add(builder);
    }

    public void DispatchHits()
    {
        dispatched = events.Count;
    }
}
