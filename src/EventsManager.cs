using System;
using System.Collections.Generic;

/// <summary>
/// The game's events as the events server schedules them, loaded at the start: each by its event code, with its
/// id, its start and end, and the progress that unlocks it. An event is active from its start to its end, and from
/// the future before its start.
/// </summary>
public class EventsManager : MonoSingleton<EventsManager>
{
    /// <summary>What an event asks of the player before it opens.</summary>
    public class EventData
    {
        public int unlockProgressRequirement;
    }

    public class Event
    {
        public string id;
        public string eventCode;
        public DateTime startDate;
        public DateTime endDate;
        public EventData eventData = new EventData();

        /// <summary>Unlocked once the player has prestiged or has come as far as the event asks.</summary>
        public bool CheckIsUnlocked(int progress, int prestigeCount)
        {
            return prestigeCount > 0 || progress >= eventData.unlockProgressRequirement;
        }
    }

    private List<Event> events = new List<Event>();

    public event Action OnEventLoaded;

    public bool IsEventLoadedFromServer { get; private set; }

    protected override void init()
    {
        base.init();
        events = EventsServer.GetSchedule().ConvertAll(scheduled => new Event
        {
            id = scheduled.id,
            eventCode = scheduled.eventCode,
            startDate = scheduled.startDate,
            endDate = scheduled.endDate,
            eventData = new EventData { unlockProgressRequirement = scheduled.unlockProgressRequirement }
        });
        IsEventLoadedFromServer = true;
        OnEventLoaded?.Invoke();
    }

    /// <summary>useServerTime: by the server's clock, else by the device's.</summary>
    private DateTime Now(bool useServerTime)
    {
        return useServerTime ? MonoSingleton<TimeManager>.Instance.ServerUtcTime : DateTime.UtcNow;
    }

    /// <summary>The event of that code that runs now, else the last one scheduled; null if none is.</summary>
    public Event GetEventByEventCode(string eventCode)
    {
        DateTime now = Now(true);
        List<Event> scheduled = events.FindAll(candidate => candidate.eventCode == eventCode);
        return scheduled.Find(candidate => now >= candidate.startDate && now < candidate.endDate) ?? (scheduled.Count > 0 ? scheduled[scheduled.Count - 1] : null);
    }

    /// <summary>The next event of that code still to start, the soonest first; null if none is.</summary>
    public Event GetFutureEventByEventCode(string eventCode)
    {
        DateTime now = Now(true);
        List<Event> future = events.FindAll(candidate => candidate.eventCode == eventCode && now < candidate.startDate);
        future.Sort((a, b) => a.startDate.CompareTo(b.startDate));
        return future.Count > 0 ? future[0] : null;
    }

    public bool CheckIsEventActive(string eventCode, bool useServerTime = true)
    {
        DateTime now = Now(useServerTime);
        return events.Exists(candidate => candidate.eventCode == eventCode && now >= candidate.startDate && now < candidate.endDate);
    }

    public bool CheckIsEventFromTheFuture(string eventCode)
    {
        DateTime now = Now(true);
        return events.Exists(candidate => candidate.eventCode == eventCode && now < candidate.startDate);
    }
}
