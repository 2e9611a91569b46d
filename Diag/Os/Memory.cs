/*
 * Takes one snapshot of system memory through GlobalMemoryStatusEx and stores it in the report
 * database. ScMemory fills its cached Memory object in OnPreCollect and Run writes that object.
 * Later OnPreCollect calls keep the first snapshot, so every write from one collector carries the
 * same figures.
 */
using System;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Physical, page file and virtual memory in bytes, as GlobalMemoryStatusEx reports them.
    /// </summary>
    [Serializable]
    public class Memory : DbVarClass<Memory>
    {
        protected override string Dll { get { return "Os.dll"; } }

        /// <summary>
        /// Percentage of physical memory in use, 0 to 100, as the system reports it.
        /// </summary>
        public uint MemoryLoad { get; set; }
        public ulong TotalPhys { get; set; }
        public ulong AvailPhys { get; set; }
        public ulong TotalPageFile { get; set; }
        public ulong AvailPageFile { get; set; }
        public ulong TotalVirtual { get; set; }
        public ulong AvailVirtual { get; set; }
    }

    /// <summary>
    /// Reads the memory status once and stores it as Memory.
    /// </summary>
    public class ScMemory : Alvovio.Help.DC.MultiThreadCollector
    {
        /// <summary>
        /// Null until the first successful OnPreCollect; never replaced afterwards.
        /// </summary>
        Memory _Memory;

        [StructLayout(LayoutKind.Sequential)]
        struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            /// <summary>
            /// Reported by the API but not copied into Memory.
            /// </summary>
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        public override String ProgressOperation
        {
            get { return "ScMemoryDescription_LT"; }
        }

        public override void OnPreCollect()
        {
            if (_Memory != null)
                return;

            var status = new MEMORYSTATUSEX();
            // The API requires dwLength to hold the structure size before the call; without it the
            // call fails.
            status.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            if (!GlobalMemoryStatusEx(ref status))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

            _Memory = new Memory
            {
                MemoryLoad = status.dwMemoryLoad,
                TotalPhys = status.ullTotalPhys,
                AvailPhys = status.ullAvailPhys,
                TotalPageFile = status.ullTotalPageFile,
                AvailPageFile = status.ullAvailPageFile,
                TotalVirtual = status.ullTotalVirtual,
                AvailVirtual = status.ullAvailVirtual,
            };
        }

        /// <summary>
        /// _Memory is filled only by OnPreCollect, so Run depends on PreCollect having led to that
        /// call before Write.
        /// </summary>
        public override SdCmdTbl.Status Run()
        {
            PreCollect();
            _Memory.Write(Db, false);
            return SdCmdTbl.Status.ProgramFinished;
        }
    }
}
