/*
 * Runs a list of external commands one after another and combines their results into one status.
 * The list is filled from markup through the Commands content property. Run sets up block progress
 * sized to the command count, then calls each command's Collect with itself as the parent
 * collector and copies that command's CmdStatus into the shared _CmdStatus. The last status
 * written wins, and a status still Unknown at the end becomes Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Markup;
using System.Xml.Serialization;
using Alvovio.Diag.Cache;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.PInvoke;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Tables.Win;
using Alvovio.Diag.Permissions;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// In XAML markup, child elements of this element go into the Commands list.
    /// </summary>
    [ContentProperty("Commands")]
    public class ScExternalCmds : Collector
    {
        SdCmdTbl.Status _CmdStatus = SdCmdTbl.Status.Unknown;

        public override string ProgressOperation
		{
			get { return "ScExternalCmdsDescription_LT"; }
		}

		public List<ScExternalCmd> Commands { get; private set; }

        protected override bool AddNameToSource
        {
            get
            {
                return true;
            }
        }

        public ScExternalCmds()
        {
            Commands = new List<ScExternalCmd>();
        }

        /// <summary>
        /// Callers must hold permission to run unmanaged code, because the commands start external
        /// programs.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        public override SdCmdTbl.Status Run()
        {
            ObjectName prog_name;

            try
            {
                // A failure while setting up progress is logged to the database and does not stop
                // the run.
                ResetProgress(Help.ProgressModeType.Blocks, ScriptProgress.OperationLTID, Commands.Count);
            }
            catch (Exception e)
            {
                new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.InfoExcept, "Exception: " + e.Message + " in ResetProgress(): Stack Trace: " + e.StackTrace).Write(Db);
            }

            prog_name = new ObjectName();

            if (Commands == null)
            {
                new CmdLogEntry(prog_name, SdCmdLogTbl.EntryType.FileError, "Commands property was NULL").Write(Db);
                return SdCmdTbl.Status.RanError;
            }

            // A null entry is logged and skipped. A command that throws is reported and skipped;
            // an earlier status stays in place, else the status becomes RanError.
            foreach (ScExternalCmd sc_ext_cmd in Commands)
            {
                if (sc_ext_cmd == null)
                {
                    new CmdLogEntry(prog_name, SdCmdLogTbl.EntryType.FileError, "Command in Commands property was NULL").Write(Db);
                    continue;
                }

                // synchronously
                try
                {
                    sc_ext_cmd.Collect(this);
                    // Each command overwrites the shared status, so the returned value reflects
                    // the last command that finished without throwing.
                    _CmdStatus = sc_ext_cmd.CmdStatus;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown rather than turned into a status, so the whole run
                    // stops.
                    throw;  // could exit script
                }
                catch (Exception e)
                {
                    e.ReportTo(ReportException.To.SymDiag);
                    if (_CmdStatus == SdCmdTbl.Status.Unknown)
                    {
                        _CmdStatus = SdCmdTbl.Status.RanError;
                    }
                }
            }

            // Also covers an empty list or one holding only null entries, both of which end as
            // Success.
            if (_CmdStatus == SdCmdTbl.Status.Unknown)
            {
                _CmdStatus = SdCmdTbl.Status.Success;
            }

            return _CmdStatus;
        }
	}
}
