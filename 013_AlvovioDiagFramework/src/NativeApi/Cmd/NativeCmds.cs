using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework.NativeApi.Cmd
{
    /// <summary>
    /// Image and module paths of 64-bit processes, read by the native API server.
    /// </summary>
    [Serializable]
    public sealed class GetOsProcess64 : NativeApiCmd
    {
        [Serializable]
        public class ModuleInfo
        {
            public string name;
            public string path;
        }

        [Serializable]
        public class ProcInfo
        {
            public int processId;
            public string imagePath;
            public List<ModuleInfo> modules = new List<ModuleInfo>();
        }

        public void Run(List<int> processIds, out List<ProcInfo> processes, int timeoutMs)
        {
            processes = Run<List<ProcInfo>>(NativeApiServer.Current, processIds, timeoutMs);
        }
    }

    /// <summary>
    /// Minidumps of the given processes, written by the native API server into tempdir.
    /// </summary>
    [Serializable]
    public sealed class CollectMinidumps : NativeApiCmd
    {
        [Serializable]
        public class ProcessId
        {
            public int id;
            public bool is_64bit;
            /// <summary>
            /// The process name going out; the dump file written coming back.
            /// </summary>
            public string name;
            public bool IsProcessDumpTypeNormal;
        }

        [Serializable]
        public class MinidumpParams
        {
            public string tempdir;
            public List<ProcessId> processes;
        }

        public void Run(MinidumpParams parameters, out List<ProcessId> dumps, int timeoutMs)
        {
            dumps = Run<List<ProcessId>>(NativeApiServer.Current, parameters, timeoutMs);
        }
    }

    /// <summary>
    /// The Windows known folders, read by the native API server.
    /// </summary>
    [Serializable]
    public sealed class GetWinFolders : NativeApiCmd
    {
        [Serializable]
        public class WinFolderInfo
        {
            public string Name;
            public string Path;
        }

        public void Run(ref List<WinFolderInfo> folders)
        {
            folders = Run<List<WinFolderInfo>>(NativeApiServer.Current, null, 30000);
        }
    }
}
