// IpcClient64: the program's own 64-bit native helper. IpcServerWin64 starts it beside Alvovio.exe and talks
// binary IpcPackets (IpcFormatterBinary) over its standard input/output, each carrying a CmdPacket.
// Out: Started once; per command, in the Ipc session it came in, its result, or a cancel or an exception packet.
// In: NativeCommand (run on a thread of its own by the command kind its cmdId names), Cancel (an Ipc session, a
// calling thread or, with instance -1, all), Shutdown (exits); the end of the input ends it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Alvovio.Diag.Framework.Ipc;

namespace Alvovio.Diag.Framework.NativeApi
{
    static class IpcClient64
    {
        static readonly IpcFormatterBinary Formatter = new IpcFormatterBinary();
        static readonly Stream Output = Console.OpenStandardOutput();

        /// <summary>
        /// The commands by kind and calling thread, so a caller's command keeps its state (DbOracle64's connection)
        /// from one packet to the next.
        /// </summary>
        static readonly Dictionary<long, NativeApiCmd> Commands = new Dictionary<long, NativeApiCmd>();

        /// <summary>
        /// The commands not yet answered, by Ipc session.
        /// </summary>
        static readonly Dictionary<int, CmdPacket> Running = new Dictionary<int, CmdPacket>();

        static void Main()
        {
            var input = new StreamReader(Console.OpenStandardInput());
            Send(0, CmdPacket.Started(), IpcPacket.CmdType.Started);
            try
            {
                while (true)
                {
                    var packet = Formatter.Deserialize<IpcPacket>(input);
                    var request = packet.Data as CmdPacket?;
                    if (packet.Cmd == IpcPacket.CmdType.Shutdown || request?.action == CmdAction.Shutdown)
                        return;
                    if (packet.Cmd == IpcPacket.CmdType.Cancel)
                        Cancel(session => session == packet.SessionId);
                    else if (request?.action == CmdAction.Cancel)
                        Cancel(session => request.Value.InstanceId == -1 || Running[session].InstanceId == request.Value.InstanceId);
                    else if (request?.action == CmdAction.NativeCommand)
                    {
                        lock (Running)
                            Running[packet.SessionId] = request.Value;
                        ThreadPool.QueueUserWorkItem(_ => Run(packet.SessionId, request.Value));
                    }
                }
            }
            catch (SerializationException)
            {
                // The end of the input: the program is gone.
            }
        }

        static void Run(int session, CmdPacket request)
        {
            CmdPacket reply;
            try
            {
                var cmd = Command(request);
                cmd.ServerThread = Thread.CurrentThread.ManagedThreadId;
                reply = CmdPacket.Response(cmd, cmd.Execute(request.data));
            }
            catch (Exception e)
            {
                reply = CmdPacket.Exception(request.cmdId, Thread.CurrentThread.ManagedThreadId, e);
            }
            lock (Running)
            {
                // A cancelled command has had its answer.
                if (Running.Remove(session))
                    Send(session, reply, reply.action == CmdAction.Exception ? IpcPacket.CmdType.Exception : IpcPacket.CmdType.Command);
            }
        }

        static void Cancel(Func<int, bool> matches)
        {
            lock (Running)
            {
                foreach (var session in Running.Keys.Where(matches).ToList())
                {
                    Send(session, CmdPacket.Canceled(Command(Running[session])), IpcPacket.CmdType.Cancel);
                    Running.Remove(session);
                }
            }
        }

        static NativeApiCmd Command(CmdPacket request)
        {
            var key = ((long)request.cmdId << 32) | (uint)request.InstanceId;
            lock (Commands)
            {
                NativeApiCmd cmd;
                if (!Commands.TryGetValue(key, out cmd))
                    Commands[key] = cmd = NativeApiCmd.Create(request.cmdId);
                return cmd;
            }
        }

        static void Send(int session, CmdPacket packet, IpcPacket.CmdType type)
        {
            lock (Output)
            {
                Formatter.Serialize(Output, new IpcPacket { Cmd = type, SessionId = session, Data = packet, DataType = "CmdPacket", DataCmd = type });
                Output.Flush();
            }
        }
    }
}
