// Stand-in for the game's events server: it answers with the event schedule kept in a data file, the one the
// EVENTS_SCHEDULE setting names, else EventsServer/Schedule.json under the persistent data folder; no file, no events.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class EventsServer
{
    public class ScheduledEvent
    {
        public string id;
        public string eventCode;
        public DateTime startDate;
        public DateTime endDate;
        public int unlockProgressRequirement;
    }

    public static string ScheduleFile
    {
        get
        {
            string file = Environment.GetEnvironmentVariable("EVENTS_SCHEDULE");
            return string.IsNullOrEmpty(file) ? Path.Combine(Application.persistentDataPath, "EventsServer", "Schedule.json") : file;
        }
    }

    public static List<ScheduledEvent> GetSchedule()
    {
        return File.Exists(ScheduleFile) ? JsonConvert.DeserializeObject<List<ScheduledEvent>>(File.ReadAllText(ScheduleFile)) : new List<ScheduledEvent>();
    }
}
