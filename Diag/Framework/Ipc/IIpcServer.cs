using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    /// What commands and formatters use of an IpcServer: start it, send packets and run commands.
    /// </summary>
    internal interface IIpcServer
    {
        IpcClientProcess IpcClientProcess { get; }
        void Start();
        void SendCommand(IpcPacket ipcPacket);
        IpcPacket Run(Object data, string dataType, int timeoutMs);
        void RunStreaming<TCol, TRow>(Object data, string dataType, Action<List<TCol>> process_columns, Action<TRow> process_row, int timeoutMs = 30000);
    }
}
