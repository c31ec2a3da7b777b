// Stand-in for the Windows event log (System.Diagnostics.EventLog), which only Windows has:
// each entry is written as one line to standard error.
using System;

namespace System.Diagnostics
{
    public enum EventLogEntryType
    {
        Error = 1,
        Warning = 2,
        Information = 4
    }

    public class EventLog
    {
        public static void WriteEntry(string source, string message, EventLogEntryType type, int eventID)
        {
            Console.Error.WriteLine(type + " " + eventID + " " + source + ": " + message);
        }
    }
}
