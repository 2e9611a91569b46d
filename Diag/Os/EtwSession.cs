using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.WinApi;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Properties = Alvovio.Diag.Framework.WinApi.EventTracing.Properties;
using WinApi = Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Class to manage an Event Tracing Session
    /// </summary>
    public class EtwSession : IDisposable
    {
        /// <summary>
        /// A zero handle means no session is running. The session name is product + "_" +
        /// script_name, so "P" and "enable" give "P_enable".
        /// </summary>
        ulong session_handle;
        Properties Properties;
        TraceLevel traceLvel;

        internal string product { 
            get; 
            private set;
        }
        internal string script_name 
        {
            get;
            private set;
        }
        public string session_name 
        { 
            get; 
            private set; 
        }
        public string filename 
        {
            get;
            private set;
        }

        private ICollection<Guid> enabled_guids = new List<Guid>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="product"></param> Product Name - this is used by master logger to know which
        /// application set to report.
        /// <param name="script_name"> this would be the name of script action: e.g. enable or disable</param>
        /// <param name="traceLvl"> specify the INFORMATION, VERBOSE, etc.</param>
        internal EtwSession(string product, string script_name, TraceLevel traceLvl)
        {
            this.product = product;
            this.script_name = script_name;
            this.session_name = product + "_" + script_name;
            this.traceLvel = traceLvl;
        }

        /// <summary>
        /// The finalizer goes through Dispose so a session left running is still stopped and
        /// dropped from the controller's list.
        /// </summary>
        ~EtwSession()
        {
            Dispose();
        }

        /// <summary>
        /// Deconstruct this EtwSession Object
        /// </summary>
        public void Dispose()
        {
            //Stop Trace no matter what.
            if (session_handle != 0)
                Stop();

            // Runs whether or not a session was active. Removing a session that is not in the list
            // has no effect.
            WppLogController.RemoveTrace(this);
        }

        /// <summary>
        /// Start the trace session with given filename and event logging mode.
        /// </summary>
        /// <param name="filename"> Filename to save trace events to</param>
        /// <param name="max_filesize_mb"> Max filesize limit</param>
        /// <param name="provider_guids"> A collection of provider guids</param>
        /// <param name="logFileMode"> Specify how the ETW session should log to the file</param>
        internal void Start(string filename, uint max_filesize_mb, ICollection<Guid> provider_guids, LoggingMode logFileMode)
        {
            // Properties is kept on the instance because Stop passes the same object to
            // ControlTrace.
            this.Properties = new Properties();
            this.Properties.Header.t.LogFileMode = logFileMode;
            this.Properties.LogFileName = filename;
            this.Properties.LoggerName = session_name;
            this.Properties.Header.t.MaximumFileSize = max_filesize_mb;
            WinApi.EventTracing.StartTrace(
                    ref session_handle,
                    session_name,
                    this.Properties)
                .ThrowIfNotSuccess();
            this.filename = filename;
            // If a provider fails to enable, the exception leaves the session running. Only the
            // providers already added to enabled_guids get disabled by Stop.
            foreach (var guid in provider_guids)
            {
                WinApi.EventTracing.EnableTrace(guid, session_handle, traceLvel)
                    .ThrowIfNotSuccess();
                enabled_guids.Add(guid);
            }
        }

        /// <summary>
        /// Stops trace session.
        /// </summary>
        public void Stop()
        {
            if (session_handle != 0)
            {
                foreach (var guid in enabled_guids)
                {
                    // DisableTrace results are ignored so every provider gets a disable attempt.
                    WinApi.EventTracing.DisableTrace(guid, session_handle);
                }
                enabled_guids.Clear();

                // A failing stop is swallowed so the handle and Properties below are always reset.
                try
                {
                    WinApi.EventTracing.ControlTrace(session_handle, this.Properties, WinApi.EventTracing.TraceControl.Stop);
                }
                catch (Exception)
                {
                }
            }
            // A using block accepts null, so this disposes Properties only when it is set.
            using (Properties) { }
            this.Properties = null;
            session_handle = 0;
        }
    }
}
