/*
 * Base for a product's WPP trace. Subclasses supply the session, folder and providers, and the
 * explicit IWppParameters members hand these values to WppLogController when Enable starts the
 * trace under SessionId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TraceLevel = Alvovio.Diag.Framework.WinApi.EventTracing.TraceLevel;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// An in-session WPP trace of one product: the subclass names the session, the providers and
    /// the folder; Enable starts the trace through WppLogController, Disable stops it.
    /// </summary>
    public abstract class WppLogger : IWppParameters
    {
        /// <summary>
        /// Null unless a subclass sets it, as SelsarexWppLogger does in its constructor.
        /// </summary>
        protected string base_filename;
        protected uint total_drive_space_mb;

        public abstract string ProductShortName { get; }
        public abstract string SessionId { get; }
        public abstract string OutputDirectory { get; }
        public abstract List<Provider> ProviderList { get; }

        public TraceLevel LogTraceLevel { get; set; }

        public int TotalDriveSpaceMB
        {
            get { return (int)total_drive_space_mb; }
            // Stored as uint, so a negative value wraps: -1 becomes 4294967295 for the controller,
            // while the getter casts it back to -1.
            set { total_drive_space_mb = (uint)value; }
        }

        string IWppParameters.ProductName { get { return ProductShortName; } }
        string IWppParameters.BaseFilename { get { return base_filename; } }
        uint IWppParameters.TotalDriveSpaceMB { get { return total_drive_space_mb; } }

        ICollection<Guid> IWppParameters.ProviderGuids
        {
            // Built anew on each read from enabled providers only. Each Guids string is parsed
            // with new Guid, which throws on a malformed string.
            get { return ProviderList.Where(p => p.Enabled).SelectMany(p => p.Guids).Select(g => new Guid(g)).ToList(); }
        }

        public void Enable()
        {
            WppLogController.StartTrace(SessionId, this, LogTraceLevel);
        }

        public void Disable()
        {
            WppLogController.StopTrace(ProductShortName, SessionId);
        }
    }
}
