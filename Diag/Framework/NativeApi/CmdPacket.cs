/*
 * Builds the command packets exchanged with the native API process. One constructor fills all four
 * fields, and the factory methods fix the action and which id goes in InstanceId.
 */
using System;
using System.Threading;

namespace Alvovio.Diag.Framework.NativeApi
{
    [Serializable]
    public struct CmdPacket
    {
        public int cmdId;
        public int InstanceId;
        public CmdAction action;
        public object data;

        public CmdPacket(int cmdId, int instanceId, CmdAction action, object data)
        {
            this.cmdId = cmdId;
            InstanceId = instanceId;
            this.action = action;
            this.data = data;
        }

        public static CmdPacket NativeCommand(NativeApiCmd cmd, object parameter = null)
        {
            return new CmdPacket(cmd.CommandId, cmd.InstanceId, CmdAction.NativeCommand, parameter);
        }

        public static CmdPacket CancelAll()
        {
            // InstanceId is -1 here; Cancel never sends -1, because it replaces that value with a
            // thread id.
            return new CmdPacket(0, -1, CmdAction.Cancel, null);
        }

        public static CmdPacket Cancel(int thread_id = -1)
        {
            // The default of -1 stands for the calling thread, so InstanceId gets that thread's
            // managed thread id.
            if (thread_id == -1)
                thread_id = Thread.CurrentThread.ManagedThreadId;
            return new CmdPacket(0, thread_id, CmdAction.Cancel, null);
        }

        public static CmdPacket Shutdown()
        {
            return new CmdPacket(0, 0, CmdAction.Shutdown, null);
        }

        public static CmdPacket Response(NativeApiCmd cmd, object result)
        {
            // Replies keep the command id but address the command's ServerThread instead of its
            // InstanceId.
            return new CmdPacket(cmd.CommandId, cmd.ServerThread, CmdAction.NativeCommand, result);
        }

        public static CmdPacket Canceled(NativeApiCmd cmd)
        {
            return new CmdPacket(cmd.CommandId, cmd.ServerThread, CmdAction.Cancel, null);
        }

        public static CmdPacket Started()
        {
            return new CmdPacket(0, 0, CmdAction.Started, null);
        }

        public static CmdPacket Exception(NativeApiCmd cmd, Exception e)
        {
            // Only the exception's message is sent, not its type or stack trace.
            return new CmdPacket(cmd.CommandId, cmd.ServerThread, CmdAction.Exception, e.Message);
        }

        public static CmdPacket Exception(int cmdId, int threadId, Exception e)
        {
            return new CmdPacket(cmdId, threadId, CmdAction.Exception, e.Message);
        }
    }
}
