/*
 * Starts a helper client as a hidden child process with redirected standard input and output, and
 * waits for the IPC server to see it come up. Subclasses supply the executable and arguments: one
 * runs a Java main class on a built classpath, the other runs a 64-bit executable from the
 * application folder. Launch builds the Process and starts it. It then runs the server's
 * ListenForResponses on a new thread and blocks on the caller's event. The server's State ends as
 * Running only if that event is set within ClientLaunchTimeoutMs; otherwise it ends as Failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.Ipc
{
    // Launch the IpcClient
    internal abstract class IpcClientProcess
    {
        /// <summary>
        /// Created by CreateClientProcess inside Launch, so StandardInput, StandardOutput and
        /// Dispose throw NullReferenceException if used before Launch.
        /// </summary>
        private Process _IpcClientProcess;

        // options for launching the IpcClient process - specific to the type of operating
        // system, etc.
        protected abstract string ClientFileName { get; }
        protected abstract string ClientArguments { get; }
        /// <summary>
        /// 30000 ms, i.e. 30 seconds, is used as the WaitOne timeout in Launch; subclasses may
        /// override it.
        /// </summary>
        protected virtual int ClientLaunchTimeoutMs { get { return 30000; } }

        // stream for send/receiving data between IpcClient and Server
        internal StreamWriter StandardInput
        {
            get { return _IpcClientProcess.StandardInput; }
        }

        internal StreamReader StandardOutput
        {
            get { return _IpcClientProcess.StandardOutput; }
        }


        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        internal void Launch(IpcServer ipcServer, ManualResetEvent manualResetEvent)
        {
            // The abstract properties are read here, so anything they depend on, such as SetJava
            // for the Java client, must be set before Launch.
            CreateClientProcess();

            var objectName = new ObjectName().ToString();
            DebugLog.Current.Write(objectName, DebugLog.EntryType.Fine, string.Format("Starting IpcClient using: FileName: {0}, Arguments: {1}",
                                                                                      _IpcClientProcess.StartInfo.FileName,
                                                                                      _IpcClientProcess.StartInfo.Arguments));
            try
            {
                // If Start returns false, control skips to the final Failed assignment.
                if (_IpcClientProcess.Start())
                {
                    // The listener runs on its own thread so that this thread is free to block on
                    // the event below.
                    var mThread = new Thread(ipcServer.ListenForResponses);
                    mThread.Start();

                    // Wait up to 30 seconds for .net app to respond
                    if (manualResetEvent.WaitOne(ClientLaunchTimeoutMs, false))
                    {
                        // The early return is the only path that skips the Failed assignment at
                        // the end of the method.
                        ipcServer.State = IpcServer.IpcState.Running;
                        DebugLog.Current.Write(objectName, DebugLog.EntryType.Phase, @"IpcClient is running");
                        return;
                    }
                    else
                    {
                        DebugLog.Current.Write("IpcClientProcess.Launch", DebugLog.EntryType.Error, @"State = IpcServer.IpcState.Failed");
                        ipcServer.State = IpcServer.IpcState.Failed;
                        // Each stream is closed in its own try block, so a failure closing
                        // standard output still lets standard input be closed; errors from closing
                        // are ignored.
                        try
                        {
                            _IpcClientProcess.StandardOutput.Close();
                        }
                        catch { }
                        try
                        {
                            _IpcClientProcess.StandardInput.Close();
                        }
                        catch { } 
                        DebugLog.Current.Write(objectName, DebugLog.EntryType.Phase, @"IpcClient launch failed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Start, such as a Win32Exception for a missing executable, are
                // reported and logged but not rethrown; the caller sees only the Failed state.
                ex.ReportToAlvovio();
                DebugLog.Current.Write(objectName, DebugLog.EntryType.Fine, @"Exception String: " + ex + "\n Stack Trace: " + ex.StackTrace);
            }

            // Reached after a timeout, after Start returns false, or after an exception.
            ipcServer.State = IpcServer.IpcState.Failed;
        }

        private void CreateClientProcess()
        {
            // UseShellExecute must be false for .NET to allow redirected standard streams;
            // CreateNoWindow and Hidden keep the client's console out of sight.
            _IpcClientProcess = new Process
                {
                    StartInfo =
                        {
                            FileName = ClientFileName,
                            Arguments = ClientArguments,
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            RedirectStandardInput = true,
                            RedirectStandardOutput = true
                        }
                };
        }

        internal void Dispose()
        {
            // Process.Dispose releases the handle and streams but does not terminate the client
            // process.
            _IpcClientProcess.Dispose();
        }
    }

    // options specific to Java
    internal sealed class IpcClientProcessJava : IpcClientProcess
    {
        /// <summary>
        /// The Java entry class, placed after the classpath in ClientArguments.
        /// </summary>
        private const string MainClass = "com.Alvovio.DalreLin.IpcClient.Main";

        /// <summary>
        /// Assigned by SetJava; it must be non-null before ClientFileName or ClientArguments is
        /// read.
        /// </summary>
        private JdbcSettingsDotNet _JdbcSettingsDotNet;

        protected override string ClientFileName
        {
            // On Windows the separator is '\\', so a path such as C:\Java\bin\java.exe is wrapped
            // in double quotes; on other systems it is passed unchanged.
            get { return Path.DirectorySeparatorChar == '\\' ? "\"" + _JdbcSettingsDotNet.Java + "\"" : _JdbcSettingsDotNet.Java; }
        }


        protected override string ClientArguments
        {
            get
            {
                // When the debug log is writing, its file name is added as a quoted third
                // argument, e.g. -cp "C:\app\IpcClient.jar" <MainClass> "C:\logs\diag.log".
                return !DebugLog.Current.IsWriting
                    ? String.Format("{0} {1}", GetCp, MainClass)
                    : String.Format("{0} {1} \"{2}\"", GetCp, MainClass, DebugLog.Current.FileName);
            }
        }

        private string GetCp
        {
            get
            {
                //This string captures debug info on error only - no need to maintain stringbuilder when everything is working
                var sforDebug = new StringBuilder();

                sforDebug.AppendLine($"_JdbcSettingsDotNet.Jars: {_JdbcSettingsDotNet.Jars}");

                var pathToThisAssembly = Path.GetDirectoryName(Application.ExecutablePath);
                sforDebug.AppendLine($"path: {pathToThisAssembly}");

                // An empty directory means no jar location can be built, so this throws
                // ArgumentNullException without a parameter name.
                if (string.IsNullOrEmpty(pathToThisAssembly))
                {
                    throw new ArgumentNullException();
                }
                var jar = Path.Combine(pathToThisAssembly, "IpcClient.jar");
                sforDebug.AppendLine($"jar: {jar}");

                // With no Jars, the classpath is just IpcClient.jar, quoted on Windows. With Jars
                // "a.jar" and folder /opt/app it becomes 'a.jar:/opt/app/IpcClient.jar'; on
                // Windows it becomes "a.jar;C:\app\IpcClient.jar", using that platform's list
                // separator.
                var cpValue = string.IsNullOrEmpty(_JdbcSettingsDotNet.Jars) ? (Path.DirectorySeparatorChar == '\\' ? "\"" + jar + "\"" : jar) :
                    (Path.DirectorySeparatorChar == '\\' ? $"\"{_JdbcSettingsDotNet.Jars};{jar}\"" :
                    $"'{_JdbcSettingsDotNet.Jars}:{jar}'");
                sforDebug.AppendLine($"jar: {jar}");

                var sb = new StringBuilder($"-cp {cpValue}");

                // Only add the DOptions if there are any
                var sd = _JdbcSettingsDotNet.GetDOptionsAsString;
                sforDebug.AppendLine($"dOptions: {sd}");
                // The -D options follow the classpath, separated by a space, only when the
                // settings produce any.
                if (sd.Length > 0)
                    sb.AppendDelimited(sd, " ");

                sforDebug.AppendLine($"GetCp: {sb}");

                // The collected text is logged at Fine level each time GetCp is evaluated, not
                // just on error.
                DebugLog.Current.Write(new ObjectName().ToString(),  DebugLog.EntryType.Fine, sforDebug.ToString());
                return sb.ToString();
            }
        }

        internal void SetJava(JdbcSettingsDotNet jdbcSettingsDotNet)
        {
            _JdbcSettingsDotNet = jdbcSettingsDotNet;
        }
    }
    // options specific to Win64
    internal sealed class IpcClientProcessWin64 : IpcClientProcess
    {
        // The 64-bit native helper, beside the running executable like the Java client's IpcClient.jar.
        protected override string ClientFileName
        {
            get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "IpcClient64.exe"); }
        }

        protected override string ClientArguments
        {
            // The native client takes no command-line arguments.
            get { return ""; }
        }
    }
}
