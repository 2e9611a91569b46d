using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Markup;

//WPP Imports
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Stops a session started by ScEnableWppTrace. The match is on ShortName and SessionID, which
    /// must equal the values used at start. If nothing matches, nothing is stopped and SUCCESS is
    /// still returned.
    /// </summary>
    public class ScDisableWppTrace : Collector
    {
        public string SessionID{ get; set; }

        protected override Boolean AddNameToSource
        {
            get { return true; }
        }

        public ScDisableWppTrace()
        {
            // Empty
        }

        public override Alvovio.Diag.Tables.SdCmdTbl.Status Run()
        {
            // An empty id throws before any session is touched.
            if (string.IsNullOrEmpty(SessionID))
            {
                throw new ArgumentException("Session ID is not specified.");
            }

            WppLogController.StopTrace(ShortName, SessionID);

            return Alvovio.Diag.Tables.SdCmdTbl.Status.SUCCESS;
        }
    }

    /// <summary>
    /// Child elements fill Providers. Run and validation come from WppDataCollector.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Providers")]
    public class ScEnableWppTrace : WppDataCollector
    {
        protected override Boolean AddNameToSource
        {
            get { return true; }
        }

        /// <summary>
        /// Defines the name of the trace session. This parameter is the name that should be passed to master logging control.
        /// </summary>
        public string SessionID
        {
            get { return session_id; }
            set { session_id = value; }
        }

        /// <summary>
        /// This tag defines the directory path that will contain the trace files.
        /// </summary>
        public string OutputDir
        {
            get { return output_dir; }
            set { output_dir = value; }
        }

        /// <summary>
        /// This tag defines the name of the output files to be written to the directory specified by the OutputDir tag.
        /// </summary>
        public string BaseFilename
        {
            get { return base_filename; }
            set { base_filename = value; }
        }

        /// <summary>
        /// Space in MB to be used by the trace files on the drive the trace is logging to. 
        /// </summary>
        public int TotalDriveSpaceMB
        {
            get { return total_drive_space_mb; }
            set { total_drive_space_mb = value; }
        }

        /// <summary>
        /// List of event providers to trace.
        /// </summary>
        public List<ProviderSI> Providers
        {
            get { return providers; }
            set { providers = value; }
        }

        /// <summary>
        /// Construct a new WPP trace command
        /// </summary>
        public ScEnableWppTrace()
        {
            // Empty
        }
    }

    /// <summary>
    /// Stores GUID of a trace provider.
    /// </summary>
    public class ProviderSI : ScriptItem 
    {
        /// <summary>
        /// GUID of a trace provider.
        /// </summary>

        public string guid { get; set; }

        /// <summary>
        /// Returns the Providers GUID as a new Guid instance
        /// </summary>
        /// <param name="providerSI"></param>
        public static implicit operator Guid(ProviderSI providerSI)
        {
            // Throws for a malformed string, and also for a null one, which is what the
            // parameterless constructor leaves.
            return new Guid(providerSI.guid);
        }

        /// <summary>
        /// The guid stays null here until the script sets it.
        /// </summary>
        public ProviderSI()
        {
            // Empty
        }

        public ProviderSI(string guid)
        {
            this.guid = guid;
        }
    }

    /// <summary>
    /// An abstract class to handle what is shared by the Wpp enable commands
    /// </summary>
    public abstract class WppDataCollector : Collector
    {
        /// <summary>
        /// Name of the trace session
        /// </summary>
        protected string session_id;
        /// <summary>
        /// Output directory
        /// </summary>
        protected string output_dir;
        /// <summary>
        /// File name
        /// </summary>
        protected string base_filename;
        /// <summary>
        /// Total Drive Space
        /// </summary>
        protected int total_drive_space_mb;
        /// <summary>
        /// List of Providers
        /// </summary>
        protected List<ProviderSI> providers;
        /// <summary>
        /// Trace Level
        /// </summary>
        protected TraceLevel traceLevel;

        /// <summary>
        /// The level is read once per instance. High gives Verbose and every other setting gives
        /// Information.
        /// </summary>
        protected WppDataCollector()
        {
            traceLevel = (Alvovio.Help.Globals.BrileRoProperties.Current.DebugLoggingTraceLevel == Alvovio.Help.Globals.BrileRoProperties.WppLoggingTraceLevel.High)
                        ? TraceLevel.Verbose : TraceLevel.Information;
        }

        /// <summary>
        /// Throws when the session id, output directory or providers are missing. Otherwise it
        /// fills in defaults, writing them back into the fields so they persist.
        /// </summary>
        private void Validate()
        {
            if (string.IsNullOrEmpty(session_id))
            {
                throw new ArgumentException("Session ID is unspecified.");
            }

            if (string.IsNullOrEmpty(output_dir))
            {
                throw new ArgumentException("Output directory is unspecified.");
            }

            if (string.IsNullOrEmpty(base_filename))
            {
                base_filename = "trace";  // "trace" is the default
            }

            if (total_drive_space_mb < 1)
            {
                // WppParams casts this to uint, so -1 becomes 4294967295. StartTrace then treats
                // it as over 500 MB.
                total_drive_space_mb = -1;  //-1 will be processed as NOINIT, meaning we won't set a max filesize
            }

            if (providers == null || providers.Count == 0)
            {
                throw new ArgumentException("No providerSI GUIDs specified.");
            }
        }

        /// <summary>
        /// Validate must run first so that WppParams sees the filled-in defaults.
        /// </summary>
        public override Alvovio.Diag.Tables.SdCmdTbl.Status Run()
        {
            Validate();

            // Provider GUIDs are copied now. The other settings are read live through enabler.
            WppParams wppParameters = new WppParams(this);
            WppLogController.StartTrace(session_id, wppParameters, traceLevel);

            return Alvovio.Diag.Tables.SdCmdTbl.Status.SUCCESS;
        }

        private class WppParams : IWppParameters
        {
            WppDataCollector enabler;

            public string ProductName 
            { 
                get 
                { 
                    return enabler.ShortName; 
                } 
            }

            public ICollection<Guid> ProviderGuids { get; private set; }

            public string BaseFilename 
            { 
                get 
                {
                    return enabler.base_filename; 
                } 
            }

            public string OutputDirectory 
            { 
                get { return enabler.output_dir; } 
            }

            /// <summary>
            /// A value of -1 becomes uint.MaxValue here.
            /// </summary>
            public uint TotalDriveSpaceMB 
            { 
                get { return (uint)enabler.total_drive_space_mb; } 
            }

            public WppParams(WppDataCollector e)
            {
                enabler = e;
                ProviderGuids = new List<Guid>();

                // Each ProviderSI converts implicitly to Guid. A bad guid throws here, before any
                // session starts.
                foreach(var providerSI in e.providers)
                {
                    ProviderGuids.Add(providerSI);
                }
            }
        }
    }
}
