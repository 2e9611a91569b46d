/*
 * Writes informational entries to the Windows Application event log under a fixed source name,
 * registering the source on first use. Both Write overloads call Create before each entry. Every
 * failure, including a source that cannot be registered, is swallowed, so logging never throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Alvovio.Diag.Framework
{
    public class EventLog
    {
        public enum EventId
        {
            Direct,
            ScanRequest,
            ScanStart,
            ScanCompleted,
            SvcStarted,
            SvcUserLoggedOn,
            SvcStopped,

        }

        private const string Name = "Alvovio Diagnostic Tool";
        private const Int16 CategoryId = 987;
        /// <summary>
        /// Returns true when the source already exists or was just registered. Registering a source
        /// normally needs administrative rights; without them the call fails and this returns
        /// false.
        /// </summary>
        public static bool Create()
        {
            try
            {
            if (System.Diagnostics.EventLog.SourceExists(Name))
            {
                return true;
            }
            System.Diagnostics.EventLog.CreateEventSource(Name, "Application");
            return System.Diagnostics.EventLog.SourceExists(Name);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Indexed by EventId, so the entries must stay in the enum's order; ScanStart (2), for
        /// example, maps to "Starting a scan".
        /// </summary>
        private static List<String> EventIdStr = new List<string>() { "Direct", "Requesting a scan", 
      "Starting a scan", "Scan completed", "SymHelpSvc Started", "SymHelpSvc UserLoggedOn", "SymHelpSvc Stopped"};


        public static void Write(EventId eventId)
        {
            try
            {
                if (Create())
                {
                    // The enum value doubles as the event id.
                    System.Diagnostics.EventLog.WriteEntry(Name, EventIdStr[(int)eventId], EventLogEntryType.Information, (int)eventId, CategoryId);
                }
            }
            catch
            {
            }           
        }

        public static void Write(string message)
        {
            try
            {
                if (Create())
                {
                    System.Diagnostics.EventLog.WriteEntry(Name, message, EventLogEntryType.Information, 0, CategoryId);
                }
            }
            catch
            {
            }
        }
    }
}
