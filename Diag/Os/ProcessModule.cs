using System;
using System.ComponentModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Writes the modules of one process for ScProcessAll, one row per module with its file.
    /// </summary>
    internal static class ProcessModule
    {
        /// <summary>
        /// Returns the file key of the process's main module, or 0 when it is not known. A 64-bit
        /// process (bit 64) is skipped: its modules come from the native helper.
        /// </summary>
        internal static long Write(Db db, FileInfoCollector dcFile, System.Diagnostics.Process process, int processId, int bit, ScriptBackgroundWorker bw)
        {
            long mainUid = 0;
            if (bit == 64)
                return mainUid;

            try
            {
                string mainPath = process.MainModule.FileName;
                foreach (System.Diagnostics.ProcessModule module in process.Modules)
                {
                    if (bw != null)
                        bw.CheckForCancel();

                    long uid = dcFile.CollectFileInfo(module.FileName, SystemView.SDV_SYSTEM_NATIVE);
                    if (string.Equals(module.FileName, mainPath, StringComparison.OrdinalIgnoreCase))
                        mainUid = uid;

                    using (var sql = new Sql<ProcessModuleTbl>(db))
                    {
                        sql.AddField(ProcessModuleTbl.ProcessIDFK, processId);
                        sql.AddField(ProcessModuleTbl.ModuleName_LTH, module.ModuleName);
                        sql.AddField(ProcessModuleTbl.FileUidFK, uid);
                        sql.Insert();
                    }
                }
            }
            // The process has exited or may not be read; it keeps the modules written so far.
            catch (Win32Exception) { }
            catch (InvalidOperationException) { }
            catch (NotSupportedException) { }

            return mainUid;
        }

        internal static void WriteViewModules(Db db)
        {
            var sql = new Sql(db, ProcessModuleTbl.ToString());
            sql.AddFields(ProcessModuleTbl.ProcessIDFK, ProcessModuleTbl.ModuleName_LTH);
            Tables.FsFiles.DisplayFileColumns(sql, ProcessModuleTbl.FileUidFK, false);

            new ScGridView(sql, new ObjectName(), @"Os_LT\Processes_LT\Modules_LT").Write(db);
        }
    }

    /// <summary>
    /// Writes the threads of one process for ScProcessAll, one row per thread.
    /// </summary>
    internal static class ProcessThread
    {
        internal static void Write(Db db, System.Diagnostics.Process process, int processId, ScriptBackgroundWorker bw)
        {
            System.Diagnostics.ProcessThreadCollection threads;
            try
            {
                threads = process.Threads;
            }
            catch (Exception)
            {
                return;
            }

            foreach (System.Diagnostics.ProcessThread thread in threads)
            {
                if (bw != null)
                    bw.CheckForCancel();

                // A thread that ended or may not be read is left out.
                try
                {
                    using (var sql = new Sql<ProcessThreadTbl>(db))
                    {
                        sql.AddField(ProcessThreadTbl.ProcessIDFK, processId);
                        sql.AddField(ProcessThreadTbl.ThreadID_LTH, thread.Id);
                        sql.AddField(ProcessThreadTbl.BasePriority_LTH, thread.BasePriority);
                        sql.AddField(ProcessThreadTbl.ThreadState_LTH, thread.ThreadState.ToString());
                        sql.AddField(ProcessThreadTbl.StartTime_LTH, thread.StartTime);
                        sql.AddField(ProcessThreadTbl.TotalProcessorTimeSecs_LTH, Convert.ToInt64(thread.TotalProcessorTime.TotalSeconds));
                        sql.Insert();
                    }
                }
                catch (Exception) { }
            }
        }

        internal static void WriteViewThreads(Db db)
        {
            var sql = new Sql(db, ProcessThreadTbl.ToString());
            sql.AddFields(ProcessThreadTbl.ProcessIDFK, ProcessThreadTbl.ThreadID_LTH, ProcessThreadTbl.BasePriority_LTH,
                ProcessThreadTbl.ThreadState_LTH, ProcessThreadTbl.StartTime_LTH, ProcessThreadTbl.TotalProcessorTimeSecs_LTH);

            new ScGridView(sql, new ObjectName(), @"Os_LT\Processes_LT\Threads_LT").Write(db);
        }
    }
}
