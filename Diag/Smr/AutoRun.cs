/*
 * Holds per-drive autorun check results as a database variable class: AutoRuns wraps a list of
 * AutoRun entries, each with a report status, drive, drive type, message and file id.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Smr
{
    [Localize]
    public class AutoRuns : DbVarClass<AutoRuns>
    {
        #region DbVarClass<AutoRuns> implementation
        protected override string Dll { get { return "Smr.dll"; } }
        #endregion

        public List<AutoRun> AutoRunList { get; set; }
        /// <summary>
        /// The list starts empty, so LpaReport can enumerate it without a null check.
        /// </summary>
        public AutoRuns() : base() { AutoRunList = new List<AutoRun>(); }
    }

    public class AutoRun
    {
        public SdRptTbl.StatusType Status { get; set; }
        public string Drive { get; set; }
        public string DriveType { get; set; }
        public string Message { get; set; }
        public long FileId { get; set; }
    }
}
