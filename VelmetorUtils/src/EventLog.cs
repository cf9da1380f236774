using System.Diagnostics;

namespace Velmetor.Utils
{
    /// <summary>
    /// Writes to the system's event log; under Mono to the files that MONO_EVENTLOG_TYPE names.
    /// </summary>
    public static class EventLog
    {
        public static void WriteTo(string source, string message, EventLogEntryType type, int eventId)
        {
            if (!System.Diagnostics.EventLog.SourceExists(source))
            {
                System.Diagnostics.EventLog.CreateEventSource(source, "Application");
            }

            System.Diagnostics.EventLog.WriteEntry(source, message, type, eventId);
        }
    }
}
