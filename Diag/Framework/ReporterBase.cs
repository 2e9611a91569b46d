/*
 * Runs script reports. A reporter checks for a required name, can be queued for later, then opens
 * a database, initialises, runs the command and reports its status. Reporters flagged IsDelayed go
 * into one static list that ExecuteDelayed runs later through the same steps. Exceptions other
 * than cancellation are swallowed.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Internal;
using Alvovio.Help;
using Alvovio.Help.AutoFix;
using Alvovio.Win32.Api;

namespace Alvovio.Diag.Framework
{
    public abstract class ReporterBase : ScriptCmd, IReporter
    {
        public abstract string          Title { get; }
        public abstract CategoryType    Category { get; }
        public abstract string          ShortName { get; }

        protected abstract SdCmdTbl.Status Init();

        string _TypeNameOrLT;
        public override string ProgressOperation
        {
            get { return LtString.Format("RunningReport1_LT", GetTypeNameOrLT()); }
        }

        /// <summary>
        /// The result is computed once and cached. It is the type name plus "_LT" when that key can
        /// be translated; otherwise it is the bare type name and the missing description is logged.
        /// For an untranslated class Foo, ProgressOperation formats "RunningReport1_LT" with "Foo".
        /// </summary>
        private string GetTypeNameOrLT()
        {
            if (_TypeNameOrLT == null)
            {
                _TypeNameOrLT = GetType().Name;
                if (LtStringEx.CanTranslate(_TypeNameOrLT + "_LT", null, null))
                {
                    _TypeNameOrLT += "_LT";
                }
                else
                {
                    DbLang.Stats.LogMissingReportDescription(_TypeNameOrLT);
                }
            }
            return _TypeNameOrLT;
        }

        public int ReportSequenceId { get; set; }
        public string RptSource     { get; set; }
        public bool IsDelayed       { get; set; }

        public ReporterBase() {
            Status = SdRptTbl.StatusType.Ok;
            ScriptCmdType = ScriptType.Report;
        }

        // Override these, where applicable.
        protected virtual bool NameRequired { get { return false; } }
        protected internal virtual bool CanBeUpdated { get { return false; } }
        /// <summary>
        /// With AddNameToSource set, the source is reported as a new ObjectName that pairs the
        /// source's name with this reporter's Name.
        /// </summary>
        protected internal ObjectName DecoratedSource { get { return AddNameToSource ? new ObjectName(Source.Name, Name) : Source; } }

        public SdRptTbl.StatusType Status { get; set; }

        /// <summary>
        /// A missing required Name ends the command as ParameterMissing without opening a database.
        /// A delayed reporter returns null now and runs later in ExecuteDelayed.
        /// </summary>
        protected override object OnExecute()
        {
            if (NameRequired && String.IsNullOrEmpty(Name))
            {
                Done(SdCmdTbl.Status.ParameterMissing);
                return null;
            }
            if (IsDelayed)
            {
                _delayedReporters.Add(this);
                return null;
            }
            return OnExecuteNow();
        }

        /// <summary>
        /// Static, so one list is shared by every ReporterBase instance.
        /// </summary>
        static List<ReporterBase> _delayedReporters = new List<ReporterBase>();
        object OnExecuteNow()
        {
            try
            {
                // Db is assigned for the whole run and disposed when the using block ends.
                using (Db = ScGlobal.Sdb.OpenDb())
                {
                    if (Init() == SdCmdTbl.Status.Ok)
                    {
                        var result = base.OnExecute();

                        if (Status != SdRptTbl.StatusType.QResult)
                        {
                            // Query-result reporters send no ping.
                            RptStatus.SendPing(Status, ShortName, DecoratedSource.Name);
                        }
                        // A status given on the command line overrides the status of every reporter.
                        if (ScGlobal.CmdLine.AllStatusType != ScGlobal.CmdLineParser.AllStatusTypeDefault)
                        {
                            Status = ScGlobal.CmdLine.AllStatusType;
                        }

                        return result;
                    }
                    // When Init does not return Ok and the command has not run, Done is still
                    // called with NotApplicable, which PsReporter turns into Suppress. Exceptions
                    // from that Done are ignored.
                    if (HasRun == false)
                    {
                        try
                        {
                            Done(SdCmdTbl.Status.NotApplicable);    // Call done even though we haven't run.
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation reaches the caller, while any other exception ends in a null
                // result.
                throw;  
            }
            catch (Exception)   // Don't propogate exceptions up to caller
            { }
            return null;
        }

        
        /// <summary>
        /// Returns false as soon as any collector of the script root has a status other than Ok. It
        /// also returns false when looking up the root or its collectors throws.
        /// </summary>
        protected bool DidCollectorsRunOk()
        {
            try
            {
                foreach (var c in GetScriptRoot().Collectors)
                    if (c.CmdStatus != SdCmdTbl.Status.Ok) return false;
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Each queued reporter goes through the same open, init and run path as an immediate one.
        /// </summary>
        internal static void ExecuteDelayed()
        {
            foreach (ReporterBase r in _delayedReporters)
            {
                r.OnExecuteNow();   
            }
        }
    }
}
