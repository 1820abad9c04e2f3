using System;

/// <summary>
/// The game's events, as the events server schedules them by event code: which runs now and which is still to come.
/// </summary>
public class EventsManager : MonoSingleton<EventsManager>
{
    private EventsServer.ScheduledEvent Find(string eventCode)
    {
        return EventsServer.GetSchedule().Find(scheduled => scheduled.eventCode == eventCode);
    }

    public bool CheckIsEventActive(string eventCode)
    {
        EventsServer.ScheduledEvent scheduled = Find(eventCode);
        DateTime now = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
        return scheduled != null && now >= scheduled.startDate && now < scheduled.endDate;
    }

    public bool CheckIsEventFromTheFuture(string eventCode)
    {
        EventsServer.ScheduledEvent scheduled = Find(eventCode);
        return scheduled != null && MonoSingleton<TimeManager>.Instance.ServerUtcTime < scheduled.startDate;
    }
}
