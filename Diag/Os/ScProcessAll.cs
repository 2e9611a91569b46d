/*
 * Gathers running processes into ProcessTbl, with their modules and threads, and collects
 * minidumps for chosen processes. Run opens a transaction, keeps only the processes that pass
 * IsProcessInList and calls WriteProcess for each. WriteProcess reads every property through
 * getters that fall back to a default when the read throws. It marks a process as 64-bit when it
 * runs on an X64 OS and its main module cannot be read, and queues its id in _PidDataList.
 * RunNativeApiServer then gets image paths and modules for those ids from GetOsProcess64,
 * completes their rows and collects the queued minidumps. The static fields _MinidumpPath,
 * _CollectedProcessId and _IsViewsWritten are shared by all instances, so AddMinidumpPath must run
 * before Run for a dump path to be matched.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using NativeApi = Alvovio.Diag.Framework.NativeApi;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collector for the process tables; one instance handles one pass over the running processes.
    /// </summary>
    public class ScProcessAll : Collector
    {
        /// <summary>
        /// Created fresh in each Run; returns the file uids stored in FileIdFK and
        /// ProcessModuleTbl.FileUidFK.
        /// </summary>
        private FileInfoCollector _DcFile;

        public override string ProgressOperation
        {
            get { return "GetProcess_LT"; }
        }

        /// <summary>
        /// Filled only by AddMinidumpPath and never cleared here, so registered paths apply to
        /// every later Run of every instance.
        /// </summary>
        private static List<MiniDump> _MinidumpPath = new List<MiniDump>();

        // Minidump
        private NativeApi.Cmd.CollectMinidumps.MinidumpParams dumps;
        /// <summary>
        /// Static, so the grid views are written by the first Run in the process and skipped by all
        /// later ones.
        /// </summary>
        static bool _IsViewsWritten = false;

        /// <summary>
        /// A native directory prefix, plus the dump type to request for processes whose image file
        /// lies under it.
        /// </summary>
        private class MiniDump
        {
            internal string _DumpPath = string.Empty;
            internal bool _IsDumpTypeNormal = true;

            internal MiniDump(string DumpPath, bool IsDumpTypeNormal)
            {
                this._DumpPath = DumpPath;
                this._IsDumpTypeNormal = IsDumpTypeNormal;
            }
        };

        /// <summary>
        /// The enums in this group are only switch keys that pick which Process property the
        /// matching Get method reads; their numeric values are not stored.
        /// </summary>
        private enum ProcessBool
        {
            UIResponding = 0,
        }

        private enum ProcessDateTime
        {
            StartTime = 0,
        }

        private enum ProcessInt
        {
            Id = 0,
            HandleCount = 1,
            MaxWorkingSet = 2,
            MinWorkingSet = 3,
            ProcessorAffinity = 4,
            SessionId = 5,
            ThreadCount = 6,
            ModuleCount = 7,
        }

        private enum ProcessLong
        {
            NonpagedSystemMemorySize = 0,
            PagedMemorySize = 1,
            PagedSystemMemorySize = 2,
            PeakPagedMemorySize = 3,
            PeakVirtualMemorySize = 4,
            PeakWorkingSet = 5,
            PrivateMemorySize = 6,
            VirtualMemorySize = 7,
            WorkingSet = 8,
            TotalProcessorTimeSecs = 9,
            PrivilegedProcessorTimeSecs = 10,
            UserProcessorTimeSecs = 11,
        }

        private enum ProcessStr
        {
            Name = 0,
            MainWindowTitle = 1,
        }

        /// <summary>
        /// Registers a dump directory by resolving path with GetNativePathsFromViews and adding
        /// both returned forms (capFsFilesPath and virtFsFilesPath). A collected file then matches
        /// whichever form its native path takes. Registering the same path twice adds duplicates,
        /// and the first match found decides the dump type.
        /// </summary>
        public static void AddMinidumpPath(Framework.Db db, String path, bool IsDumpTypeNormal = true)
        {
            string capFsFilesPath, virtFsFilesPath;

            FileInfoCollector.GetNativePathsFromViews(db, path, out capFsFilesPath, out virtFsFilesPath);

            ScProcessAll.MiniDump dumpType1 = new ScProcessAll.MiniDump(capFsFilesPath, IsDumpTypeNormal);
            _MinidumpPath.Add(dumpType1);

            ScProcessAll.MiniDump dumpType2 = new ScProcessAll.MiniDump(virtFsFilesPath, IsDumpTypeNormal);
            _MinidumpPath.Add(dumpType2);
        }

        /// <summary>
        /// Names to collect; when empty, IsProcessInList lets every process through.
        /// </summary>
        public List<ScProcess> ProcessList { get; set; }
        private Dictionary<int, String> _SessionUserNames = new Dictionary<int, String>();
        /// <summary>
        /// Ids that GetProcessFile judged 64-bit; RunNativeApiServer passes them to GetOsProcess64
        /// to get data the managed Process API could not read.
        /// </summary>
        private List<int> _PidDataList = new List<int>();
        /// <summary>
        /// Used as a set of process ids already written (value equals key). Being static, it stops
        /// the same id from being inserted twice across runs and instances until ClearProcessTables
        /// replaces it.
        /// </summary>
        private static Dictionary<int, int> _CollectedProcessId = new Dictionary<int, int>();

        public ScProcessAll()
        {
            ProcessList = new List<ScProcess>();
        }

        /// <summary>
        /// Every write happens inside one transaction. On cancellation the three process tables are
        /// emptied and the transaction is ended before the exception is rethrown, so a cancelled
        /// run leaves no partial rows.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        public override SdCmdTbl.Status Run()
        {
            // Indeterminate until the filtered count is known at the Determinate reset below.
            ResetProgress(ProgressModeType.Indeterminate, "GetProcess_LT", 100, 1); // Reset backgroundworker progress bar

            dumps = new NativeApi.Cmd.CollectMinidumps.MinidumpParams();
            // If TEMP is unset this is null, and RunNativeApiServer then skips dump collection.
            dumps.tempdir = Environment.GetEnvironmentVariable("TEMP");
            dumps.processes = new List<NativeApi.Cmd.CollectMinidumps.ProcessId>();

            Sql.TransactionBegin(Db);
            this._DcFile = new FileInfoCollector(Db);

            try
            {
                // Filtering comes first so the progress bar can be sized to the number of
                // processes actually written.
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                var filteredProcess = new List<System.Diagnostics.Process>();
                

                foreach (var process in processes)
                {
                    if (IsProcessInList(process, ProcessList))
                    {
                        filteredProcess.Add(process);
                    }
                }

                if (filteredProcess.Count > 0)
                {
                    ResetProgress(ProgressModeType.Determinate, "GetProcess_LT", filteredProcess.Count, 1);

                    foreach (System.Diagnostics.Process process in filteredProcess)
                    {
                        // Checked before each process, so a cancel stops between rows rather than
                        // in the middle of one.
                        CheckForCancel();
                        WriteProcess(process);
                    }

                    // The native step is needed for 64-bit processes whose data is still missing,
                    // or when any 32-bit process was queued for a dump.
                    if (this._PidDataList.Count > 0 || dumps.processes.Count > 0)
                    {
                        RunNativeApiServer();
                    }
                }

                // Runs even when no process matched, so the views exist over an empty table.
                WriteViews();
            }
            catch (OperationCanceledException)
            {
                // Deletes all rows of the three tables, not only this run's, and resets the static
                // id set so a later run can write them again.
                ClearProcessTables();
                Sql.TransactionEnd(Db);
                throw;
            }

            Sql.TransactionEnd(Db);

            return SdCmdTbl.Status.COMPLETED;
        }

        /// <summary>
        /// Empties ProcessTbl, ProcessModuleTbl and ProcessThreadTbl.
        /// </summary>
        void ClearProcessTables()
        {
            using (var sql = new Framework.Sql<Diag.Tables.ProcessTbl>(Db))
            {
                sql.Delete();
            }
            using (var sql = new Framework.Sql<Diag.Tables.ProcessModuleTbl>(Db))
            {
                sql.Delete();
            }
            using (var sql = new Framework.Sql<Diag.Tables.ProcessThreadTbl>(Db))
            {
                sql.Delete();
            }

            // A new dictionary replaces the shared static one, so ids seen before the cancel are
            // forgotten.
            _CollectedProcessId = new Dictionary<int, int>();
        }

        /// <summary>
        /// If this process is listed to be collected.
        /// If the process list to be collected is not specified, all process are collected by default
        /// </summary>
        private bool IsProcessInList(System.Diagnostics.Process process, List<ScProcess> processList)
        {
            // The name comparison ignores case and uses ProcessName, which has no ".exe". A list
            // entry "notepad" therefore matches the running notepad.exe.
            if (processList != null && processList.Count > 0)
            {
                try
                {
                    // If the search throws, for example on an entry whose Name is null or a
                    // process whose name can no longer be read, the catch falls through to the
                    // return below and the process is included.
                    return processList.Find(p => p.Name.Equals(process.ProcessName, StringComparison.OrdinalIgnoreCase)) != null;
                }
                catch (Exception e)
                { 
                
                }

            }

            return true;
        }

        private void WriteProcess(System.Diagnostics.Process process)
        {
            Int32 id = 0;                                           // Process Identifier;
            int bit = 0;                                           // 32 or 64;
            
            try
            {
                // Only the progress label depends on this; a process that has exited can throw
                // here, and that is ignored.
                IncrementProgress(process.ProcessName, false);
            }
            catch (Exception ex)
            { 
                
            }

            bool is_os64bit = App.Current.Architecture == SdOs.OsArchitecture.X64;

            // Falls back to 0 if Id cannot be read, so several unreadable processes would share id
            // 0 and only the first would be written.
            id = GetProcessInt(ProcessInt.Id, process);

            try
            {
                // Skips a process already written by this or an earlier run, since the id set is
                // static.
                if (_CollectedProcessId.ContainsKey(id))
                    return;
            }
            catch (Exception e2)
            {
            }
            _CollectedProcessId.Add(id, id);

            string name = GetProcessStr(ProcessStr.Name, process);
            // True only when the OS is X64 and IsWow64Process returns false for this process; such
            // processes get their module count and image file from the native step instead.
            bool is_process64bit_on_64bit_OS = (is_os64bit && !Diag.Framework.WinApi.Process.IsWow64Process(process) );
            
            using (var sql = new Framework.Sql<Diag.Tables.ProcessTbl>(Db))                
            {
                sql.AddField(ProcessTbl.ProcessID_LTH, id);
                sql.AddField(ProcessTbl.ProcessName_LTH, name);
                sql.AddField(ProcessTbl.MainWindowTitle_LTH, GetProcessStr(ProcessStr.MainWindowTitle, process));
                // Falls back to Normal when PriorityClass cannot be read; the numeric and text
                // columns come from separate calls.
                sql.AddField(ProcessTbl.PriorityClassI, (int)GetPriorityClass(process));
                sql.AddField(ProcessTbl.PriorityClass_LTHD, GetPriorityClass(process).ToString());
                sql.AddField(ProcessTbl.HandleCount_LTH, GetProcessInt(ProcessInt.HandleCount, process));
                
                // Left unset here for 64-bit processes; RunNativeApiServer fills it later from the
                // native module list.
                if (! is_process64bit_on_64bit_OS)
                {
                    sql.AddField(ProcessTbl.ModuleCount_LTH, GetProcessInt(ProcessInt.ModuleCount, process));
                }
                sql.AddField(ProcessTbl.ThreadCount_LTH, GetProcessInt(ProcessInt.ThreadCount, process));
                sql.AddField(ProcessTbl.MaxWorkingSet_LTH, GetProcessInt(ProcessInt.MaxWorkingSet, process));
                sql.AddField(ProcessTbl.MinWorkingSet_LTH, GetProcessInt(ProcessInt.MinWorkingSet, process));
                sql.AddField(ProcessTbl.NonpagedSystemMemorySize64_LTH, GetProcessLong(ProcessLong.NonpagedSystemMemorySize, process));
                sql.AddField(ProcessTbl.PagedMemorySize64_LTH, GetProcessLong(ProcessLong.PagedMemorySize, process));
                sql.AddField(ProcessTbl.PagedSystemMemorySize64_LTH, GetProcessLong(ProcessLong.PagedSystemMemorySize, process));
                sql.AddField(ProcessTbl.PeakPagedMemorySize64_LTH, GetProcessLong(ProcessLong.PeakPagedMemorySize, process));
                sql.AddField(ProcessTbl.PeakVirtualMemorySize64_LTH, GetProcessLong(ProcessLong.PeakVirtualMemorySize, process));
                sql.AddField(ProcessTbl.PeakWorkingSet64_LTH, GetProcessLong(ProcessLong.PeakWorkingSet, process));
                sql.AddField(ProcessTbl.PrivateMemorySize64_LTH, GetProcessLong(ProcessLong.PrivateMemorySize, process));
                sql.AddField(ProcessTbl.VirtualMemorySize64_LTH, GetProcessLong(ProcessLong.VirtualMemorySize, process));
                sql.AddField(ProcessTbl.WorkingSet64_LTH, GetProcessLong(ProcessLong.WorkingSet, process));
                sql.AddField(ProcessTbl.ProcessorAffinityI, GetProcessInt(ProcessInt.ProcessorAffinity, process));
                // Text form of the same mask, such as "1, 2, 4".
                sql.AddField(ProcessTbl.ProcessorAffinity_LTH, ProcessorAffinityStr(process));
                sql.AddField(ProcessTbl.UIResponding_LTH, GetProcessBool(ProcessBool.UIResponding, process));
                sql.AddField(ProcessTbl.SessionId_LTH, GetProcessInt(ProcessInt.SessionId, process));
                sql.AddField(ProcessTbl.StartTime_LTH, GetProcessDateTime(ProcessDateTime.StartTime, process));
                sql.AddField(ProcessTbl.TotalProcessorTimeSecs_LTH, GetProcessLong(ProcessLong.TotalProcessorTimeSecs, process));
                sql.AddField(ProcessTbl.PrivilegedProcessorTimeSecs_LTH, GetProcessLong(ProcessLong.PrivilegedProcessorTimeSecs, process));
                sql.AddField(ProcessTbl.UserProcessorTimeSecs_LTH, GetProcessLong(ProcessLong.UserProcessorTimeSecs, process));
                sql.AddField(ProcessTbl.UserName_LTH, GetUserName(process));

                // Adds FileIdFK and Bit_LTH to this row and returns 32, 64, or 0 when neither
                // could be set; the row must be inserted after this call so those fields are
                // included.
                bit = GetProcessFile(sql, process, is_process64bit_on_64bit_OS);

                sql.Insert(); 
            }

            // Its return value is used below as a file uid and looked up by
            // IsProcessInMinidumpList.
            long uidFk = ProcessModule.Write(Db, _DcFile, process, id, bit, BackgroundWorker);

            ProcessThread.Write(Db, process, id, BackgroundWorker);

            // Minidump
            bool IsDumpTypeNormal = true;
            // Processes with bit 32 or 0 are matched for dumps here; 64-bit ones are matched in
            // RunNativeApiServer once GetOsProcess64 returns their image path.
            if (bit != 64 && IsProcessInMinidumpList(uidFk, out IsDumpTypeNormal))
            {
                CheckForCancel();

                NativeApi.Cmd.CollectMinidumps.ProcessId cpid = new NativeApi.Cmd.CollectMinidumps.ProcessId();
                cpid.id = id;
                cpid.is_64bit = false;
                cpid.name = name;
                cpid.IsProcessDumpTypeNormal = IsDumpTypeNormal;
                this.dumps.processes.Add(cpid);
            }
        }

        /// <summary>
        /// Get username under which process exists
        /// </summary>
        private string GetUserName(System.Diagnostics.Process process)
        {
            // Tries the process handle first, then the id; null is stored when both lookups throw.
            try
            {
                return Diag.Framework.WinApi.Process.GetProcessUserName(process.Handle);
            }
            catch (Exception ex)
            {
                try
                {
                    return Diag.Framework.WinApi.Process.GetProcessUserName(process.Id);
                }
                catch (Exception e)
                {
                    return null;
                }
            }
        }

        //Check if process exists Minidump list to be uploaded
        bool IsProcessInMinidumpList(long uid, out bool IsDumpTypeNormal)
        {
            // Looks up the native path of file uid and returns true at the first registered prefix
            // it starts with, giving that entry's dump type. The backslash stops a partial name
            // match: with prefix "C:\Dumps", "C:\Dumps\a.exe" matches but "C:\DumpsOld\a.exe" does
            // not. A failed lookup returns false with the normal type.
            IsDumpTypeNormal = true;
            try
            {
                string sCollectedFile = FileInfo.Lookup(Db, uid).NativePath;

                foreach (var path in _MinidumpPath)
                {
                    if (sCollectedFile.StartsWith(path._DumpPath + @"\"))
                    {
                        IsDumpTypeNormal = path._IsDumpTypeNormal;
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        private string GetProcessStr(ProcessStr processStr, System.Diagnostics.Process process)
        {
            // Returns an empty string when the property throws or the key has no case.
            try
            {
                switch (processStr)
                {
                    case ProcessStr.Name:
                        return process.ProcessName;
                    case ProcessStr.MainWindowTitle:
                        return process.MainWindowTitle;
                }
            }
            catch (Exception ex)
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns DateTime.MinValue (new DateTime()) when StartTime cannot be read, for example on
        /// access denial.
        /// </summary>
        private DateTime GetProcessDateTime(ProcessDateTime processDateTime, System.Diagnostics.Process process)
        {
            try
            {
                switch (processDateTime)
                {
                    case ProcessDateTime.StartTime:
                        return process.StartTime;
                }
            }
            catch (Exception ex)
            {
            }

            return new DateTime();
        }

        /// <summary>
        /// An unreadable Responding value is stored as false.
        /// </summary>
        private bool GetProcessBool(ProcessBool processBool, System.Diagnostics.Process process)
        {
            try
            {
                switch (processBool)
                {
                    case ProcessBool.UIResponding:
                        return process.Responding;
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Every failure returns 0, which the caller cannot tell apart from a real zero.
        /// </summary>
        private int GetProcessInt(ProcessInt processInt, System.Diagnostics.Process process)
        {
            try
            {
                switch (processInt)
                {
                    case ProcessInt.HandleCount:
                        return process.HandleCount;
                    case ProcessInt.Id:
                        return process.Id;
                    case ProcessInt.MaxWorkingSet:
                        // IntPtr.ToInt32 throws OverflowException when the value does not fit in
                        // 32 bits, and that case also ends up as 0.
                        return process.MaxWorkingSet.ToInt32();
                    case ProcessInt.MinWorkingSet:
                        return process.MinWorkingSet.ToInt32();
                    case ProcessInt.ProcessorAffinity:
                        return process.ProcessorAffinity.ToInt32();
                    case ProcessInt.SessionId:
                        return process.SessionId;
                    case ProcessInt.ModuleCount:
                        return process.Modules.Count;
                    case ProcessInt.ThreadCount:
                        return process.Threads.Count;
                }
            }
            catch (Exception ex)
            {
            }

            return 0;
        }

        /// <summary>
        /// Memory values are in bytes; the processor times are converted to whole seconds.
        /// </summary>
        private long GetProcessLong(ProcessLong processLong, System.Diagnostics.Process process)
        {
            try
            {
                switch (processLong)
                {
                    case ProcessLong.NonpagedSystemMemorySize:
                        return process.NonpagedSystemMemorySize64;
                    case ProcessLong.PagedMemorySize:
                        return process.PagedMemorySize64;
                    case ProcessLong.PagedSystemMemorySize:
                        return process.PagedSystemMemorySize64;
                    case ProcessLong.PeakPagedMemorySize:
                        return process.PeakPagedMemorySize64;
                    case ProcessLong.PeakVirtualMemorySize:
                        return process.PeakVirtualMemorySize64;
                    case ProcessLong.PeakWorkingSet:
                        return process.PeakWorkingSet64;
                    case ProcessLong.PrivateMemorySize:
                        return process.PrivateMemorySize64;
                    case ProcessLong.VirtualMemorySize:
                        return process.VirtualMemorySize64;
                    case ProcessLong.WorkingSet:
                        return process.WorkingSet64;
                    case ProcessLong.TotalProcessorTimeSecs:
                        TimeSpan span = process.TotalProcessorTime;
                        // Convert.ToInt64 rounds to the nearest integer, with halves going to the
                        // even one: 3.7 s gives 4 and 2.5 s gives 2.
                        return Convert.ToInt64(span.TotalSeconds);
                    case ProcessLong.UserProcessorTimeSecs:
                        span = process.UserProcessorTime;
                        return Convert.ToInt64(span.TotalSeconds);
                    case ProcessLong.PrivilegedProcessorTimeSecs:
                        span = process.PrivilegedProcessorTime;
                        return Convert.ToInt64(span.TotalSeconds);
                }
            }
            catch (Exception ex)
            {
            }

            return 0;        
        }

        // There are process with names blank, ie <Idle>
        // Also there are some tricky processes where the system doesnt allow us permission to get its attributes, en System/Memory Compression/Secure System

        private Int32 GetProcessFile(Sql<ProcessTbl> sql, System.Diagnostics.Process process, bool is64bit_process)
        {
            // A process flagged 64-bit skips the MainModule read and goes straight to the 64-bit
            // branch.
            try
            {
                try
                {
                    if (!is64bit_process)
                    {
                        // MainModule throws Win32Exception when the module list cannot be read,
                        // such as for a protected process or from a 32-bit reader. That failure is
                        // what routes a process to the 64-bit branch.
                        System.Diagnostics.ProcessModule mainModule = process.MainModule;
                        var uid = this._DcFile.CollectFileInfo(mainModule.FileName, Framework.SystemView.SDV_SYSTEM_NATIVE);

                        sql.AddField(ProcessTbl.FileIdFK, uid);
                        sql.AddField(ProcessTbl.Bit_LTH, 32);

                        return 32;
                    }
                }
                catch (Win32Exception ex)
                {
                }

                // File not access, so it runs in 64 bit process
                if (App.Current.Architecture == SdOs.OsArchitecture.X64)
                {
                    // On an X64 OS any process whose main module could not be read is recorded as
                    // 64-bit, including a 32-bit process that merely refused access.
                    sql.AddField(ProcessTbl.Bit_LTH, 64);
                    // These ids go to GetOsProcess64. A non-empty list is one thing that makes Run
                    // call RunNativeApiServer.
                    this._PidDataList.Add(GetProcessInt(ProcessInt.Id, process));
                    return 64;
                }
                else
                {
                    // assume 32 bit
                    sql.AddField(ProcessTbl.Bit_LTH, 32);
                    // On a non-X64 OS an unreadable process is recorded as 32-bit and gets no
                    // FileIdFK.
                    return 32;
                }
            }
            catch (Exception ex)
            {
            }
            // Reached only when something other than Win32Exception is thrown; the row is then
            // inserted without Bit_LTH.
            return 0;
        }


        /// <summary>
        /// Normal is the fallback when reading the priority class throws.
        /// </summary>
        private ProcessPriorityClass GetPriorityClass(System.Diagnostics.Process process)
        {
            try
            {
                return process.PriorityClass;
            }
            catch (Exception ex)
            {
            }

            return ProcessPriorityClass.Normal;
        }

        /// <summary>
        /// Turns the affinity mask into 1-based CPU numbers, testing bits 0 through 26 only. Mask
        /// 11 (binary 1011) gives "1, 2, 4". An unreadable mask reads as 0, which gives an empty
        /// string.
        /// </summary>
        string ProcessorAffinityStr(System.Diagnostics.Process process)
        {
            StringBuilder sb = new StringBuilder();

            int affinity = GetProcessInt(ProcessInt.ProcessorAffinity, process);
            int curCpu = 1;
            for (int mask = 0x1; mask < (1 << 27); mask = mask << 1)
            {
                if ((affinity & mask) != 0)
                {
                    if (sb.Length > 0)
                        sb.Append(", ");
                    sb.Append(curCpu.ToString());
                }
                curCpu++;
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Guarded by the static flag, so the view definitions are written at most once per process
        /// even though Run may repeat.
        /// </summary>
        private void WriteViews()
        {
            if (!_IsViewsWritten)
            {
                WriteViewApps();
                WriteViewProcesses();
                ProcessModule.WriteViewModules(Db);
                ProcessThread.WriteViewThreads(Db);
                _IsViewsWritten = true;
            }
        }

        private void WriteViewProcesses()
        {
            // Full process view: every stored column plus the file columns joined through
            // FileIdFK.
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(new Field(ProcessTbl.ProcessID_LTH, true), ProcessTbl.ProcessName_LTH,
                            ProcessTbl.Bit_LTH, ProcessTbl.UserName_LTH, 
                            ProcessTbl.PriorityClass_LTHD,
                            new Field(ProcessTbl.VirtualMemorySize64_LTH, true), new Field(ProcessTbl.PagedMemorySize64_LTH, true), new Field(ProcessTbl.PagedSystemMemorySize64_LTH, true), 
                            new Field(ProcessTbl.NonpagedSystemMemorySize64_LTH, true), new Field(ProcessTbl.PrivateMemorySize64_LTH, true), 
                            new Field(ProcessTbl.PeakVirtualMemorySize64_LTH, true), new Field(ProcessTbl.PeakPagedMemorySize64_LTH, true),  
                            new Field(ProcessTbl.ThreadCount_LTH, true), new Field(ProcessTbl.HandleCount_LTH, true), 
                            new Field(ProcessTbl.ModuleCount_LTH, true), ProcessTbl.StartTime_LTH, new Field(ProcessTbl.TotalProcessorTimeSecs_LTH, true), 
                            new Field(ProcessTbl.PrivilegedProcessorTimeSecs_LTH, true), new Field(ProcessTbl.UserProcessorTimeSecs_LTH, true), 
                            ProcessTbl.UIResponding_LTH, new Field(ProcessTbl.ProcessorAffinity_LTH, true), new Field(ProcessTbl.SessionId_LTH, true));

            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, false);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT").Write(Db);
        }

        /// <summary>
        /// Applications view: only processes with a main window title.
        /// </summary>
        private void WriteViewApps()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            proc.AddFields(Diag.Tables.ProcessTbl.MainWindowTitle_LTH);

            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, false);
            // Rows whose title could not be read were stored as "" by GetProcessStr, so this
            // filter also drops them.
            proc.Where.And(Diag.Tables.ProcessTbl.MainWindowTitle_LTH, SqlWhere.Operator.NOT_EQUAL, "");

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Applications_LT").Write(Db);
        }

        private void WriteViewName()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, true);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT\Name_LT").Write(Db);
        }

        private void WriteViewTime()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            proc.AddFields(Diag.Tables.ProcessTbl.StartTime_LTH, Diag.Tables.ProcessTbl.TotalProcessorTimeSecs_LTH, 
                            Diag.Tables.ProcessTbl.PrivilegedProcessorTimeSecs_LTH, Diag.Tables.ProcessTbl.UserProcessorTimeSecs_LTH);
            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, true);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT\Time_LT").Write(Db);
        }

        private void WriteViewMemory()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            proc.AddFields(Diag.Tables.ProcessTbl.NonpagedSystemMemorySize64_LTH, Diag.Tables.ProcessTbl.PagedMemorySize64_LTH, 
                            Diag.Tables.ProcessTbl.PagedSystemMemorySize64_LTH, Diag.Tables.ProcessTbl.PeakPagedMemorySize64_LTH, 
                            Diag.Tables.ProcessTbl.PeakVirtualMemorySize64_LTH, Diag.Tables.ProcessTbl.PrivateMemorySize64_LTH, 
                            Diag.Tables.ProcessTbl.VirtualMemorySize64_LTH);
            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, true);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT\Memory_LT").Write(Db);
        }

        private void WriteViewOther()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            proc.AddFields(Diag.Tables.ProcessTbl.PriorityClass_LTHD, Diag.Tables.ProcessTbl.ProcessorAffinity_LTH, 
                            Diag.Tables.ProcessTbl.UIResponding_LTH, Diag.Tables.ProcessTbl.SessionId_LTH);
            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, true);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT\Other_LT").Write(Db);
        }

        private void WriteViewCount()
        {
            var proc = new Sql(Db, Diag.Tables.ProcessTbl.ToString());

            proc.AddFields(ProcessFirstFields());
            proc.AddFields(Diag.Tables.ProcessTbl.ThreadCount_LTH, Diag.Tables.ProcessTbl.HandleCount_LTH, 
                            Diag.Tables.ProcessTbl.ModuleCount_LTH);
            Tables.FsFiles.DisplayFileColumns(proc, Diag.Tables.ProcessTbl.FileIdFK, true);

            new Framework.ScGridView(proc, new Framework.ObjectName(this), @"Os_LT\Processes_LT\Processes_LT\Counts_LT").Write(Db);
        }

        /// <summary>
        /// Shared leading columns (id, name, bit) for the process grid views.
        /// </summary>
        internal static Field[] ProcessFirstFields()
        {
            return (new[] { Diag.Tables.ProcessTbl.ProcessID_LTH, Diag.Tables.ProcessTbl.ProcessName_LTH, Diag.Tables.ProcessTbl.Bit_LTH });
        }

        /// <summary>
        /// Completes the rows of 64-bit processes from GetOsProcess64, then collects every queued
        /// minidump into the database. Cancellation is rethrown, InvalidOperationException is
        /// recorded in the database, and other failures end the step without error.
        /// </summary>
        void RunNativeApiServer()
        {
            // Get 64bit process info

            try
            {
                // Reset progress bar
                ResetProgress(ProgressModeType.Indeterminate, "Get64Process_LT", null, 1);
            }
            catch { }

            // Starts empty so the loop below does nothing when Run got here only because dumps
            // were queued and no 64-bit ids exist.
            List<NativeApi.Cmd.GetOsProcess64.ProcInfo> prcs64 = new List<NativeApi.Cmd.GetOsProcess64.ProcInfo>();
            try
            {
                var getProc64 = new Diag.Framework.NativeApi.Cmd.GetOsProcess64();
                if (this._PidDataList.Count > 0)
                    getProc64.Run(this._PidDataList, out prcs64, 30000);

                // Reset progress bar
                ResetProgress(ProgressModeType.Determinate, "Get64Process_LT", prcs64.Count, 1);

                foreach (var prc in prcs64)
                {
                    try
                    {
                        IncrementProgress(Path.GetFileNameWithoutExtension(prc.imagePath), true);
                    }
                    catch { }

                    CheckForCancel();
                    // 64-bit image paths come from the native call and are recorded with the
                    // SDV_SYSTEM_WINAPI view, while 32-bit main modules use SDV_SYSTEM_NATIVE.
                    long uid = _DcFile.CollectFileInfo(prc.imagePath, Framework.SystemView.SDV_SYSTEM_WINAPI);

                    // Minidump
                    bool IsDumpTypeNormal = true;
                    // Same prefix match as for 32-bit processes, using the image file uid just
                    // collected.
                    if (IsProcessInMinidumpList(uid, out IsDumpTypeNormal))
                    {
                        CheckForCancel();
                        NativeApi.Cmd.CollectMinidumps.ProcessId cpid = new NativeApi.Cmd.CollectMinidumps.ProcessId();
                        cpid.id = prc.processId;
                        cpid.is_64bit = true;
                        cpid.name = Path.GetFileName(prc.imagePath);
                        cpid.IsProcessDumpTypeNormal = IsDumpTypeNormal;
                        this.dumps.processes.Add(cpid);
                    }

                    CheckForCancel();
                    // Updates the row WriteProcess inserted for this id, adding the FileIdFK and
                    // ModuleCount it could not set.
                    using (var sql = new Framework.Sql<Diag.Tables.ProcessTbl>(Db))
                    {
                        sql.AddField(ProcessTbl.FileIdFK, uid);
                        sql.AddField(ProcessTbl.ModuleCount_LTH, prc.modules.Count);
                        sql.Where.And(ProcessTbl.ProcessID_LTH, SqlWhere.Operator.EQUAL, prc.processId);

                        sql.Update();
                    }

                    // Module rows for 64-bit processes are inserted here, one per module the
                    // native call reported.
                    foreach (var mod in prc.modules)
                    {
                        CheckForCancel();
                        using (var sql = new Framework.Sql<Diag.Tables.ProcessModuleTbl>(Db))
                        {
                            sql.AddField(ProcessModuleTbl.ProcessIDFK, prc.processId);
                            sql.AddField(ProcessModuleTbl.ModuleName_LTH, mod.name);
                            sql.AddField(ProcessModuleTbl.FileUidFK, _DcFile.CollectFileInfo(mod.path, Framework.SystemView.SDV_SYSTEM_WINAPI));

                            sql.Insert();
                        }
                    }
                }

                try
                {
                    // Reset progress bar
                    ResetProgress(ProgressModeType.Indeterminate, "GetSymMinidump_LT", null, 1);
                }
                catch { }

                // Dumps are collected only when TEMP is set and at least one process was queued,
                // whether 32- or 64-bit. This step is reached when some 64-bit ids existed or a
                // dump was queued.
                if (!string.IsNullOrEmpty(dumps.tempdir) && dumps.processes.Count > 0)
                {
                    try
                    {
                        // Reset progress bar
                        ResetProgress(ProgressModeType.Determinate, "GetSymMinidump_LT", dumps.processes.Count, 1);
                    }
                    catch { }

                    // Failures inside dump collection other than cancellation are swallowed, so
                    // the rows already written stay valid.
                    try
                    {
                        List<NativeApi.Cmd.CollectMinidumps.ProcessId> minidmp;

                        var mdmp = new Diag.Framework.NativeApi.Cmd.CollectMinidumps();
                        mdmp.Run(dumps, out minidmp, 30000);
                        FileInfoCollector dc = new FileInfoCollector(Db);
                        // Passed by reference to every CollectWholeFile call, so its value carries
                        // from one dump to the next.
                        long fsFileFk = 0;

                        foreach (var mdmpEntry in minidmp)
                        {
                            CheckForCancel();

                            try
                            {
                                IncrementProgress(Path.GetFileName(mdmpEntry.name), false);
                            }
                            catch { }

                            try
                            {
                                // Each dump file is stored whole under "Minidumps"; a failure on
                                // one file is skipped and the loop goes on.
                                var ret = dc.CollectWholeFile(ref fsFileFk, mdmpEntry.name, Framework.SystemView.SDV_SYSTEM_NATIVE, "Minidumps", null);
                                if (ret == CollectionResult.OK)
                                {
                                    // The local file is deleted only after it was stored
                                    // successfully and only when it ends in ".dmp", so a failed
                                    // collection leaves it in TEMP.
                                    if (mdmpEntry.name.EndsWith(".dmp"))
                                    {
                                        File.Delete(mdmpEntry.name);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so Run's handler can clear the tables and end the transaction.
                        throw;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (InvalidOperationException ie)
            {
                // InvalidOperationException is recorded in the database and not rethrown, so Run
                // still completes.
                ie.ReportTo(ReportException.To.Db, Db);
            }
            catch (Exception)
            {
            }
        }
    }
}
