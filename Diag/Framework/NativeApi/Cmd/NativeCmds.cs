/*
 * Three commands that the 64-bit native API server runs: listing process images and modules,
 * writing minidumps, and reading the Windows special folders. Each public Run is called on the
 * caller's side. It hands a parameter to NativeApiServer.Current and casts the data that comes
 * back. The server calls Execute with that same parameter and returns what it builds as the
 * answer. The nested data classes are marked Serializable because they travel as the parameters
 * and answers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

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

        /// <summary>
        /// Blocks for at most timeoutMs. Ids that could not be read are absent from the list, so
        /// the result can be shorter than processIds.
        /// </summary>
        public void Run(List<int> processIds, out List<ProcInfo> processes, int timeoutMs)
        {
            processes = Run<List<ProcInfo>>(NativeApiServer.Current, processIds, timeoutMs);
        }

        internal override object Execute(object parameter)
        {
            var processes = new List<ProcInfo>();
            foreach (var id in (List<int>)parameter)
            {
                try
                {
                    using (var process = Process.GetProcessById(id))
                    {
                        // MainModule is read before anything is added, so a process whose image
                        // cannot be read throws here. The row is added only after all of its
                        // modules are read, so a failure midway leaves no partial row.
                        var info = new ProcInfo { processId = id, imagePath = process.MainModule.FileName };
                        foreach (ProcessModule module in process.Modules)
                            info.modules.Add(new ModuleInfo { name = module.ModuleName, path = module.FileName });
                        processes.Add(info);
                    }
                }
                catch (Exception)
                {
                    // A process that has ended or cannot be read is left out; its row keeps no file.
                }
            }
            return processes;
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

        /// <summary>
        /// On return each entry's name holds the path of its dump file instead of the process name.
        /// </summary>
        public void Run(MinidumpParams parameters, out List<ProcessId> dumps, int timeoutMs)
        {
            dumps = Run<List<ProcessId>>(NativeApiServer.Current, parameters, timeoutMs);
        }

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, int processId, SafeHandle hFile, int dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        internal override object Execute(object parameter)
        {
            var parameters = (MinidumpParams)parameter;
            foreach (var process in parameters.processes)
            {
                // For example, name "svc" and id 1234 give tempdir\svc_1234.dmp. File.Create
                // truncates an existing file of that name.
                var file = Path.Combine(parameters.tempdir, process.name + "_" + process.id + ".dmp");
                try
                {
                    using (var target = Process.GetProcessById(process.id))
                    using (var stream = File.Create(file))
                    {
                        // MiniDumpNormal (0) or MiniDumpWithFullMemory (2).
                        if (!MiniDumpWriteDump(target.Handle, process.id, stream.SafeFileHandle, process.IsProcessDumpTypeNormal ? 0 : 2, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                            throw new Win32Exception();
                    }
                }
                catch
                {
                    // The partly written file is removed before rethrowing. Processes later in the
                    // list are not dumped. Earlier entries keep their dumps and already hold file
                    // paths.
                    File.Delete(file);
                    throw;
                }
                // The name is replaced only after the dump succeeded.
                process.name = file;
            }
            // The input list is changed in place and sent back as the answer.
            return parameters.processes;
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

        /// <summary>
        /// No parameter is sent, and the wait is fixed at 30000 ms (30 seconds). Any list passed in
        /// is replaced.
        /// </summary>
        public void Run(ref List<WinFolderInfo> folders)
        {
            folders = Run<List<WinFolderInfo>>(NativeApiServer.Current, null, 30000);
        }

        /// <summary>
        /// The folders of Environment.SpecialFolder as this 64-bit process sees them, by their names.
        /// </summary>
        internal override object Execute(object parameter)
        {
            var folders = new List<WinFolderInfo>();
            // Names that share a value, such as Personal and MyDocuments, are parsed to the same
            // folder, so each of them gives its own row.
            foreach (var name in Enum.GetNames(typeof(Environment.SpecialFolder)))
            {
                var path = Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), name));
                // GetFolderPath gives an empty string for a folder that does not exist on this
                // machine, and such folders are skipped.
                if (path.Length > 0)
                    folders.Add(new WinFolderInfo { Name = name, Path = path });
            }
            return folders;
        }
    }
}
