using System;
using System.Threading;

namespace Alvovio.Diag.Framework.NativeApi
{
    /// <summary>
    /// A command run by the native API server process; CmdPacket carries it there and its answer
    /// back.
    /// </summary>
    [Serializable]
    public abstract class NativeApiCmd
    {
        private static int _LastCommandId;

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
            CommandId = Interlocked.Increment(ref _LastCommandId);
            InstanceId = Thread.CurrentThread.ManagedThreadId;
        }

        protected T Run<T>(NativeApiServer server, object parameter, int timeoutMs)
        {
            return (T)server.Run(this, parameter, timeoutMs);
        }
    }
}
