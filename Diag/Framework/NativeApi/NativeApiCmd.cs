using System;
using System.Threading;
using Alvovio.Diag.Framework.NativeApi.Cmd;

namespace Alvovio.Diag.Framework.NativeApi
{
    /// <summary>
    /// A command run by the native API server process; CmdPacket carries it there and its answer
    /// back.
    /// </summary>
    [Serializable]
    public abstract class NativeApiCmd
    {
        /// <summary>
        /// The command kinds that the native API server (IpcClient64) runs; a command's CommandId is
        /// the place of its kind here.
        /// </summary>
        private static readonly Type[] _Commands = { typeof(GetOsProcess64), typeof(CollectMinidumps), typeof(GetWinFolders), typeof(OracleDbCmd) };

        /// <summary>
        /// The kind of the command, which the server runs it by; the answer comes back to its caller
        /// by the Ipc session it was sent in, as the Java client's answers do.
        /// </summary>
        public int CommandId { get; private set; }

        /// <summary>
        /// The calling thread, so a cancel for that thread reaches its commands.
        /// </summary>
        public int InstanceId { get; private set; }

        /// <summary>
        /// The server thread that answered; set from its answer.
        /// </summary>
        public int ServerThread { get; set; }

        protected NativeApiCmd()
        {
            CommandId = Array.IndexOf(_Commands, GetType());
            InstanceId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// A command of the given kind, made in the native API server to run what it is sent.
        /// </summary>
        internal static NativeApiCmd Create(int commandId)
        {
            return (NativeApiCmd)Activator.CreateInstance(_Commands[commandId]);
        }

        /// <summary>
        /// The command's work, done in the native API server; returns the data of its answer.
        /// </summary>
        internal abstract object Execute(object parameter);

        protected T Run<T>(NativeApiServer server, object parameter, int timeoutMs)
        {
            return (T)server.Run(this, parameter, timeoutMs);
        }
    }
}
