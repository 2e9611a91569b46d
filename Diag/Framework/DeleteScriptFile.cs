/*
 * Loads a script resource and has the loaded script remove the data it produced for one scan from
 * the database, logging each stage. DeleteFromDb first resolves SdProdScriptFile through the base
 * loader, and every later step reads that object. Load or delete errors are logged and pinged but
 * do not stop the method. Cancellation propagates to the caller. In every other case the script
 * file's status is set to Completed and true is returned, whether or not any data was deleted.
 */
using System;
using System.IO;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    ///     Used for working with a script file and removing its results from the database.
    /// </summary>
    public class DeleteScriptFile : ScriptFileLoader
    {
        /// <summary>
        ///     Resource name for the script file
        /// </summary>
        public string File { get; set; }

        public string Name { get; set; }


        /// <summary>
        ///     Default constructor
        /// </summary>
        public DeleteScriptFile()
        {
        }

        public DeleteScriptFile(string file, string name)
        {
            File = file;
            Name = name;
        }

        /// <summary>
        ///     Load the script file and delete its data from the database.
        /// </summary>
        public bool DeleteFromDb(ScriptBackgroundWorker worker, string scanGuid)
        {
            // Fills SdProdScriptFile for this file; on failure the method returns false before
            // writing any log entry or status.
            if (!SetSdProdScriptFile(this))
            {
                return false;
            }

            WriteLogEntry(SdCmdLogTbl.EntryType.LoadingDeleteFile, "Deleting database data from Resource Name: " + GetResourceName() +
                          Environment.NewLine + "Resource: " + SdProdScriptFile.ResourceName + Environment.NewLine +
                          "File: " + Path.GetFileName(SdProdScriptFile.ResourceFile));

            try
            {
                var script = LoadScript<Script>(SdProdScriptFile.ResourceFile, SdProdScriptFile.ResourceName, scanGuid, SdProdScriptFile.ResourceName);
                // A null script is not logged here; the method still marks the file Completed.
                if (script != null && script.CanRun)
                {
                    try
                    {
                        // If the script root cannot be reached, the error is swallowed and
                        // deletion continues without the scan guid set on the root.
                        script.GetScriptRoot().ScanGuid = scanGuid;
                    }
                    catch (Exception)
                    {
                    }

                    if (script.AddReports.Count > 0)
                    {
                        // Reports are added before the delete runs.
                        AddReports(script, scanGuid, Path.GetFileName(SdProdScriptFile.ResourceFile));
                    }

                    script.DeleteFromDb(worker, SdProdScriptFile.ResourceName, string.Empty, SdProdScriptFile.ForProduct, scanGuid);
                }
                else if (script != null)
                {
                    WriteLogEntry(SdCmdLogTbl.EntryType.PropertyError, "CanRun=false");
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that a cancel skips the Completed status update and the completion
                // log entry.
                throw;
            }
            catch (Exception ex)
            {
                // Any other load or delete failure is logged and pinged, then execution falls
                // through, so the file is still marked Completed and true is returned.
                WriteLogEntry(SdCmdLogTbl.EntryType.LoadXamlException, ex.ToString());
                ScanCmdError.SendPing(SdCmdTbl.Status.LoadXamlFailed, scanGuid, "Load_Xaml_Exception",
                         Path.GetFileName(SdProdScriptFile.ResourceName), ex, "");
            }

            using (var db = ScGlobal.Sdb.OpenDb())
            {
                SdProdScriptFile.UpdateStatus(db, SdProdScanTbl.StatusType.Completed);
            }

            WriteLogEntry(SdCmdLogTbl.EntryType.LoadingScriptCompleted,
                          string.Format("Completed deleting data from database for: {0}", GetLoggingName()));
            return true;
        }
    }
}
