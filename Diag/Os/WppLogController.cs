using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Alvovio.Help;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Properties = Alvovio.Diag.Framework.WinApi.EventTracing.Properties;
using WinApi = Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Utility class for initializing and stopping logging.
    /// </summary>
    public static class WppLogController
    {
        /// <summary>
        /// These are shared by all sessions. Each successful StartTrace replaces them, so only the
        /// latest folder is trimmed.
        /// </summary>
        private static ProcessDriveInfo processDriveInfo;
        private static Thread backgroundThread;

        /// <summary>
        /// Start trace session.
        /// </summary>
        /// <param name="trace_id">The trace_id represents the name of the trace session and identifies the tracing session to Master Logging Control.
        /// Case-sensitive; must be unique for each concurrently running session within a given application.</param>
        /// <param name="settings">Provider specific directives.</param>
        /// <param name="traceLvl"></param>
        public static void StartTrace(string trace_id, IWppParameters settings, Alvovio.Diag.Framework.WinApi.EventTracing.TraceLevel traceLvl )
        {
            // Old files are deleted before the new session starts writing.
            processDriveInfo = new ProcessDriveInfo(settings.OutputDirectory);
            if (processDriveInfo.CheckOldFilesAtLogFolder())
            {
                processDriveInfo.DeleteOldFilesAtLogFolder();
            }

            // Each file is capped at 500 MB. A setting of 200 gives one 200 MB circular file; 2000
            // gives 500 MB files, with a new file each time one fills.
            uint FileSizeLimitSessionMB = (settings.TotalDriveSpaceMB < 500) ? settings.TotalDriveSpaceMB : 500;
            // Exactly 500 still selects Circular.
            var fileMode = (settings.TotalDriveSpaceMB <= 500) ? Alvovio.Diag.Framework.WinApi.EventTracing.LoggingMode.Circular : Alvovio.Diag.Framework.WinApi.EventTracing.LoggingMode.NewFile;
            bool start_successful = false;
            EtwSession tmp_session = new EtwSession(settings.ProductName, trace_id, traceLvl);
            try
            {
                // Only Win32Exception is caught here and anything else reaches the caller. On
                // failure the session is not tracked and no trimming thread starts.
                tmp_session.Start(CreateFilename(settings, fileMode), FileSizeLimitSessionMB, settings.ProviderGuids, fileMode);                
                open_sessions.Add(tmp_session);
                start_successful = true;
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                App.Current.ExceptionMessage(new ObjectName(), e, "Error enabling WPP logging.\nCode "+e.NativeErrorCode + ": ");
            }

            if (start_successful)
            {
                // The first size check runs immediately, then one runs every 15 minutes until
                // StopTrace aborts the thread.
                backgroundThread = new Thread(new ThreadStart(delegate
                    {
                        while (true)
                        {
                            // This product is computed in long, so large TotalDriveSpaceMB values
                            // do not wrap.
                            long totalFileSizeCapInByte = (long)settings.TotalDriveSpaceMB * 1024 * 1024;
                            processDriveInfo.CheckLogFolderSizeAndDeleteFiles(totalFileSizeCapInByte);

                            //Do this every 15 minutes
                            Thread.Sleep(new TimeSpan(0, 15, 0));
                        }
                    }
                ));

                // A background thread does not keep the process alive at exit.
                backgroundThread.IsBackground = true;
                backgroundThread.Start();
            }
        }

        /// <summary>
        /// Stop a trace.
        /// </summary>
        /// <param name="product_name"> The product name constructed by master logging</param>
        /// <param name="trace_id">Stop the trace with this name.</param>
        public static void StopTrace(string product_name, string trace_id)
        {
            // Only the first session matching both product and script name is stopped.
            foreach(var session in open_sessions)
            {
                if(session.product == product_name && session.script_name == trace_id)
                {
                    session.Stop();
                    // Returning right after Remove matters, because continuing the foreach over
                    // the changed list would throw InvalidOperationException.
                    open_sessions.Remove(session);
                    try
                    {
                        // This aborts the single shared thread, whichever session started it.
                        if (backgroundThread != null)
                            backgroundThread.Abort();
                    }
                    catch (Exception e)
                    {
                        e.ReportTo(ReportException.To.Console);
                    }

                    return;
                }
            }
            // Not found
        }

        /// <summary>
        /// Stop trace.
        /// </summary>
        /// <param name="product_name">The product creating a trace to stop.</param>
        /// <param name="trace_id">Stop the trace with this name.</param>
        public static void StopPriorTrace(string product_name, string trace_id)
        {
            // The session is addressed by name, e.g. "P|enable", so it need not be in
            // open_sessions.
            var session_name = product_name + "|" + trace_id;
            using (var properties = new Properties())
            {
                WinApi.EventTracing.ControlTrace(
                    session_name,
                    properties,
                    TraceControl.Stop
                    );
            }
        }

        /// <summary>
        /// Intended to be used by EtwSession to notify that it is Disposing.
        /// </summary>
        /// <param name="session"></param>
        internal static void RemoveTrace(EtwSession session)
        {
            open_sessions.Remove(session);
        }

        private static string CreateFilename(IWppParameters settings, Alvovio.Diag.Framework.WinApi.EventTracing.LoggingMode logFileMode)
        {
            // The name is the base name plus a yyyyMMdd_HHmmss timestamp, e.g. "trace" + timestamp
            // + "_%d.etl".
            string filename = Path.Combine(settings.OutputDirectory, settings.BaseFilename);
            filename += DateTime.Now.ToString("yyyyMMdd_HHmmss");   //Timestamp
            if (logFileMode == Alvovio.Diag.Framework.WinApi.EventTracing.LoggingMode.NewFile)
            {
                // In NewFile mode ETW replaces %d with a sequence number for each new file.
                filename += "_%d.etl";
            }
            else
            {
                filename += ".etl";
            }
            return filename;
        }

        public static void CloseAllOpenTraceSessions()
        {
            // Stop never touches open_sessions, so this loop is not disturbed. The trimming thread
            // is left running.
            foreach (var session in open_sessions)
            {
                //Disable each singular provider to this session
                session.Stop();
            }
            open_sessions.Clear();
        }

        static List<EtwSession> open_sessions = new List<EtwSession>();
    }
}
