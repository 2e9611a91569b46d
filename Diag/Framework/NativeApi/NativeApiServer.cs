using System;
using Alvovio.Diag.Framework.Ipc;

namespace Alvovio.Diag.Framework.NativeApi
{
    /// <summary>
    /// The native API server: the 64-bit helper process that native commands are sent to as
    /// CmdPackets over the Win64 Ipc server.
    /// </summary>
    public sealed class NativeApiServer
    {
        private static readonly object _Lock = new object();
        private static NativeApiServer _Current;

        public static NativeApiServer Current
        {
            get
            {
                lock (_Lock)
                {
                    return _Current ?? (_Current = new NativeApiServer());
                }
            }
        }

        /// <summary>
        /// Asks a started server to shut down; failures are ignored, the process may be gone.
        /// </summary>
        public static void Dispose()
        {
            lock (_Lock)
            {
                if (_Current == null)
                    return;
                _Current = null;
            }
            try
            {
                IpcServer<IpcServerWin64>.Current.SendCommand(new IpcPacket { Cmd = IpcPacket.CmdType.Command, Data = CmdPacket.Shutdown() });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the command with its parameter and returns the data of the answer; an exception,
        /// a cancel or a timeout on the server side is thrown here.
        /// </summary>
        internal object Run(NativeApiCmd cmd, object parameter, int timeoutMs)
        {
            var server = IpcServer<IpcServerWin64>.Current;
            server.Start();
            var reply = server.Run(CmdPacket.NativeCommand(cmd, parameter), "CmdPacket", timeoutMs);
            if (reply.Cmd == IpcPacket.CmdType.Timeout)
                throw new TimeoutException(Convert.ToString(reply.Data));
            if (!(reply.Data is CmdPacket))
                throw new InvalidOperationException("Native API server answered " + reply.Cmd);

            var packet = (CmdPacket)reply.Data;
            cmd.ServerThread = packet.InstanceId;
            switch (packet.action)
            {
                case CmdAction.Exception:
                    throw new Exception(Convert.ToString(packet.data));
                case CmdAction.Cancel:
                    throw new OperationCanceledException();
            }
            return packet.data;
        }
    }
}
