/*
 * Runs one script-file row of a scan. It checks the database for an earlier completed run of the
 * same file and resource, loads the XAML script, registers its reporters in the shared report
 * sequence and runs it. It then marks the row COMPLETED. Logging goes through the base loader's
 * WriteLogEntry, with start and end entries bracketing each run.
 */
using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public class SeScriptFile : ScriptFileLoader
    {
        private string _ProductShortName;
        /// <summary>
        /// Null when built with the constructor that takes no sequence; reporters are then not
        /// registered.
        /// </summary>
        private ReportSequence _reportSequence;
        private OptionalScriptCmds _OptionalScriptCmds;

        #region constructor
        internal SeScriptFile(SdProdScriptFile sdProdScriptFile, string productShortName, OptionalScriptCmds optionalScriptCmds )
            : base(sdProdScriptFile)
        {
            _ProductShortName = productShortName;
            _OptionalScriptCmds = optionalScriptCmds;
        }

        internal SeScriptFile(SdProdScriptFile sdProdScriptFile, string productShortName, ReportSequence reportSeq, OptionalScriptCmds optionalScriptCmds)
            : base(sdProdScriptFile)
        {
            _ProductShortName = productShortName;
            _reportSequence = reportSeq;
            _OptionalScriptCmds = optionalScriptCmds;
        
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns whether any COMPLETED row has the same resource file name and resource name.
        /// Only in that case does dup_within_file also report whether such a row belongs to this
        /// row's product.
        /// </summary>
        private bool IsDuplicateScriptFile(out bool dup_within_file)   //from the run 
        {     
            bool same_file_run_before = false;
            using (Db db = ScGlobal.Sdb.OpenDb())
            {
                using (Sql<SdProdScriptFileTbl> sql = new Sql<SdProdScriptFileTbl>(db))
                {
                    // By this point the row's ResourceFile holds a full path, so only its bare
                    // name is compared with the stored column.
                    sql.Where.And(SdProdScriptFileTbl.ResourceFile, SqlWhere.Operator.EqualTo, Path.GetFileName(SdProdScriptFile.ResourceFile));
                    sql.Where.And(SdProdScriptFileTbl.ResourceName, SqlWhere.Operator.EqualTo, SdProdScriptFile.ResourceName);
                    sql.Where.And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo, (int)SdProdScanTbl.StatusType.COMPLETED);

                    same_file_run_before = sql.RowCount() > 0;
                }

                // Set before the branch so the out parameter is assigned even when no earlier run
                // exists.
                dup_within_file = false;
                if (same_file_run_before)
                {
                    using (Sql<SdProdScriptFileTbl> sql01 = new Sql<SdProdScriptFileTbl>(db))
                    {
                        sql01.Where.And(SdProdScriptFileTbl.ProdRowIdFK, SqlWhere.Operator.EqualTo, SdProdScriptFile.ProdRowId);
                        sql01.Where.And(SdProdScriptFileTbl.ResourceFile, SqlWhere.Operator.EqualTo, Path.GetFileName(SdProdScriptFile.ResourceFile));
                        sql01.Where.And(SdProdScriptFileTbl.ResourceName, SqlWhere.Operator.EqualTo, SdProdScriptFile.ResourceName);
                        sql01.Where.And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo, (int)SdProdScanTbl.StatusType.COMPLETED);

                        dup_within_file = sql01.RowCount() > 0;
                    }
                }

                return same_file_run_before;
            }
        }
        #endregion

        #region internal methods
        internal void Run(ScriptBackgroundWorker worker, string scanGuid)
        {
            Script script = null;

            bool dup_within_file;
            bool same_file_run_before = IsDuplicateScriptFile(out dup_within_file);

            // A duplicate within the same product is logged and not run, though its status is
            // still set to COMPLETED below.
            if (dup_within_file)
                WriteLogEntry(SdCmdLogTbl.EntryType.XAML_DUPLICATE, "Resource Name: " + GetResourceName() + Environment.NewLine +
                    "Resource: " + SdProdScriptFile.ResourceName + Environment.NewLine +
                    "File: " + Path.GetFileName(SdProdScriptFile.ResourceFile));
            else
            {
                WriteLogEntry(SdCmdLogTbl.EntryType.XAML_START, "Resource Name: " + GetResourceName() + Environment.NewLine +
                    "Resource: " + SdProdScriptFile.ResourceName + Environment.NewLine +
                    "File: " + Path.GetFileName(SdProdScriptFile.ResourceFile));
                try
                {
                    script = LoadScript<Script>(SdProdScriptFile.ResourceFile, SdProdScriptFile.ResourceName, scanGuid, SdProdScriptFile.ResourceName);
                    // Each reporter adds one entry of product, report sequence id and reporter
                    // type name, even when the script cannot run.
                    if (script != null && _reportSequence != null && script.Reporters.Count > 0)
                        foreach (var reporter in script.Reporters)
                            _reportSequence.SequenceList.Add(new Alvovio.Diag.Reports.Products(this.SdProdScriptFile.ForProduct, reporter.ReportSequenceId, reporter.GetType().FullName));

                    // When CanRun is false, running is skipped and logged; a null script was
                    // already logged by LoadScript.
                    if (script != null && script.CanRun)
                    {
                        try
                        {
                            // A failure to reach the script root is ignored, and the run continues
                            // without the scan id set there.
                            script.GetScriptRoot().ScanGuid = scanGuid;
                        }
                        catch (Exception) { /* ignore */ }

                        if (script.AddReports.Count > 0)
                            AddReports(script, scanGuid, Path.GetFileName(SdProdScriptFile.ResourceFile));
                        // same_file_run_before tells the script whether the same file and resource
                        // completed before.
                        script.Run(worker, SdProdScriptFile.ResourceName, _ProductShortName, SdProdScriptFile.ForProduct, scanGuid, same_file_run_before, _OptionalScriptCmds);
                    }
                    else if(script != null)
                        WriteLogEntry(SdCmdLogTbl.EntryType.XAML_CANT_RUN, "CanRun=false");

                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown so the engine stops the scan; the END entry and the
                    // status update below are then skipped.
                    throw;
                }
                catch (Exception ex)
                {
                    // Other failures are logged and pinged, and the row is still marked COMPLETED.
                    WriteLogEntry(SdCmdLogTbl.EntryType.XAML_EXCEPTION, ex.ToString());
                    ScanCmdError.SendPing(SdCmdTbl.Status.SCAN_EXCEPTION, scanGuid, "Load_Xaml_Exception", Path.GetFileName(SdProdScriptFile.ResourceName), ex, "");
                }

                WriteLogEntry(SdCmdLogTbl.EntryType.XAML_END, GetLoggingName());
            }
            
            // update status
            using (Db db = ScGlobal.Sdb.OpenDb())
                SdProdScriptFile.UpdateStatus(db, SdProdScanTbl.StatusType.COMPLETED); // COMPLETED
        }
        #endregion
    }
}
