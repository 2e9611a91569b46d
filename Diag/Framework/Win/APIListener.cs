/*
 * Connects managed command handlers to a native IPC channel. Connect opens the channel through
 * SdIPC and, only when that succeeds, starts a listener worker and a responder worker. The
 * listener polls the channel, wraps each received command in an APICommand and raises
 * CommandReceived on a separate worker for each command. Replies, from subscribers through
 * APICommand.SendResponse or from the NoEffect fallback, go into a locked queue and signal a
 * manual-reset event. The responder drains that queue, so every reply written to the pipe comes
 * from that one worker, in queue order.
 */
namespace Alvovio.Diag.Framework.Win
{
    using System;
    using System.Text;
    using System.Security.Principal;
    using System.Collections.Generic;
    using System.Threading;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    using Alvovio.Diag.Framework;
    using Newtonsoft.Json;

    public delegate void APIListenerEvent(object sender, APIListenerEventArgs e);

    public class APIListener : IDisposable
    {
        private BackgroundWorker _ListenerThread;
        private BackgroundWorker _ResponderThread;

        #region Public functions
        /// <summary>
        /// A failed native connect returns false before any worker starts, so both worker fields
        /// stay null in that case.
        /// </summary>
        public bool Connect()
        {
            if (_Pipe.Connect()) {
                _ListenerThread = SdBackgroundWorker.Do(ListenerThread);
                _ResponderThread = SdBackgroundWorker.Do(ResponderThread);
                return true;
            } else
                return false;
        }

        /// <summary>
        /// The workers exist only after a successful Connect, hence the null checks before asking
        /// them to cancel.
        /// </summary>
        public void Dispose()
        {
            _Pipe.Dispose();
            if (_ListenerThread != null)
                _ListenerThread.CancelAsync();
            if (_ResponderThread != null)
                _ResponderThread.CancelAsync();
            _Pipe = null;
        }
        #endregion Public functions

        #region APIListenerEvent
        /// <summary>
        /// Raised on a background worker, once for each received command; subscribers reply through
        /// e.Command.SendResponse, and any exception they throw is swallowed by the listener.
        /// </summary>
        public event APIListenerEvent CommandReceived;
        #endregion APIListenerEvent

        #region Worker threads
        private void ListenerThread(BackgroundWorker bw)
        {
            // A 1 is passed as timeout_seconds, so the cancellation check runs between idle waits;
            // a command that cannot be read is dropped and polling goes on.
            while (true) {
                uint serial_no;
                string cmd;
                string args;

                if (!_Pipe.Wait(1)) {
                    bw.CheckForCancel();
                    continue;
                }
                if (!_Pipe.GetCommand(out serial_no, out cmd, out args))
                    continue;

                // Dispatch runs on its own worker so a slow subscriber does not hold up the next
                // read; serial_no, cmd and args are declared inside the loop body, so each lambda
                // captures its own values.
                SdBackgroundWorker.Do(() => {
                    APICommand c = new APICommand(serial_no, cmd, args, this);
                    try {
                        APIListenerEvent handler = CommandReceived;
                        if (handler != null) handler(this, new APIListenerEventArgs { Command = c });
                    } catch {
                        // don't propagate this exception after we are done 
                    }
                    // If no subscriber replied, a NoEffect response is sent so the remote side
                    // still gets an answer for this serial number; an exception from that send is
                    // absorbed.
                    try {
                        if (!c._HasResponded) c.SendResponse(APICommand.CommandStatus.NoEffect, null);
                    } catch {
                        // Really hate to do this but have to catch exception here
                    }
                });
            }
        }

        /// <summary>
        /// Holds a reply exactly as APICommand produced it, so the responder can send it later.
        /// </summary>
        private struct APIResponse{
            public uint SerialNumber; public uint Status; public string JsonResult;
            public APIResponse(uint sn, uint st, string jr) { SerialNumber = sn; Status = st; JsonResult = jr; }
        };

        private void ResponderThread(BackgroundWorker bw)
        {
            // Waits up to 1000 ms; the event stays set while the queue is non-empty, so each pass
            // takes one item and the next pass does not block until the queue is empty.
            while (true) {
                APIResponse? item = null;
                // Wait 1 second for some responses to be queued
                if (!_ItemsAreQueued.WaitOne(1000)) {
                    // no items have been queued. To make sure thread cancellation is honored put this check here
                    bw.CheckForCancel();
                    continue;
                }
                // Fetch next queued response. Whether to keep our WaitHandle signaled.
                lock (_ResponseQueue) {
                    if (_ResponseQueue.Count > 0)
                        item = _ResponseQueue.Dequeue();
                    // Resetting under the same lock that SendResponse uses for Enqueue and Set
                    // means no item can arrive between the empty check and the Reset. Example:
                    // with two items queued, the first pass leaves the event set and the second
                    // pass takes the last item and resets it.
                    if (_ResponseQueue.Count == 0)
                        _ItemsAreQueued.Reset();
                }
                // if there is item in queue then process it
                if (item != null)
                    _Pipe.SendResponse(item.Value.SerialNumber, item.Value.Status, item.Value.JsonResult);
            }
        }
        #endregion Worker threads

        #region Internal functions
        /// <summary>
        /// Called from APICommand.SendResponse on any thread; it only enqueues, and the responder
        /// worker writes the reply later.
        /// </summary>
        internal void SendResponse(uint serial_no, uint status, string json_result)
        {
            // queue the item into queue, i.e. ResponseWokrer will send it eventually
            lock (_ResponseQueue){
                _ResponseQueue.Enqueue(new APIResponse(serial_no, status, json_result));
                _ItemsAreQueued.Set();
            }
        }
        #endregion Internal functions

        #region private members
        SdIPC _Pipe = new SdIPC();
        Queue<APIResponse> _ResponseQueue = new Queue<APIResponse>();
        System.Threading.ManualResetEvent _ItemsAreQueued = new System.Threading.ManualResetEvent(false);
        #endregion private members
    }

    public class APIListenerEventArgs : EventArgs
    {
        public APICommand Command { get; set; }
        public bool Handled { get; set; }
    }


    /// <summary>
    /// Wraps the StLibC exports around one native stream handle, which is zero until Connect
    /// succeeds and zero again after Dispose.
    /// </summary>
    internal class SdIPC : IDisposable
    {
        IntPtr stream;

        [DllImport("StLibC.dll", EntryPoint = "IPC_Connect")]
        private static extern uint IPC_Connect(out IntPtr stream);

        [DllImport("StLibC.dll", EntryPoint = "IPC_Disconnect")]
        private static extern void IPC_Disconnect(ref IntPtr stream);

        [DllImport("StLibC.dll", EntryPoint = "IPC_Wait")]
        private static extern uint IPC_Wait(IntPtr stream, uint timeout);

        [DllImport("StLibC.dll", EntryPoint = "IPC_GetCommand")]
        private static extern uint IPC_GetCommand(IntPtr stream, out uint serial_no, out IntPtr cmd, out IntPtr param);

        [DllImport("StLibC.dll", EntryPoint = "IPC_SendResponse", CharSet = CharSet.Unicode)]
        private static extern uint IPC_SendResponse(IntPtr stream, uint serial_no, uint cmd_status, string return_object);

        [DllImport("StLibC.dll", EntryPoint = "IPC_ReadString", CharSet = CharSet.Unicode)]
        private static extern uint IPC_ReadString(IntPtr strobject, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, ref uint buffer_size_wchars);

        [DllImport("StLibC.dll", EntryPoint = "IPC_FreeString")]
        private static extern void IPC_FreeString(ref IntPtr strobject);

        //
        // IPC Public functions
        //
        public SdIPC()
        {
            stream = IntPtr.Zero;
        }

        public bool Connect()
        {
            // The native calls here report success as 0; any other code makes this return false.
            return IPC_Connect(out stream) == 0u;
        }

        public bool Wait(uint timeout_seconds)
        {
            // Only 0 means a command is ready; every other code, 1460 included, returns false.
            switch (IPC_Wait(stream, timeout_seconds))
            {
                case 0:
                    return true;
                case 1460:
                    return false;
                default:
                    return false;
            }
        }

        public bool GetCommand(out uint serial_no, out string cmd, out string param)
        {
            IntPtr pcmd, pparam;
            // The native call returns two string objects; the finally frees both after they are
            // copied into managed strings, even if reading fails. Because && short-circuits, param
            // is not read when cmd fails. Any failure resets the out values to 0 and null.
            if (IPC_GetCommand(stream, out serial_no, out pcmd, out pparam) == 0u)
            {
                try
                {
                    if (GetString(pcmd, out cmd) && GetString(pparam, out param))
                    {
                        return true;
                    }
                }
                finally
                {
                    IPC_FreeString(ref pcmd);
                    IPC_FreeString(ref pparam);
                }
            }
            serial_no = 0;
            cmd = null;
            param = null;
            return false;
        }

        public void SendResponse(uint serial_no, uint status, string data)
        {
            // The native status code is not checked here.
            IPC_SendResponse(stream, serial_no, status, data);
        }

        public void Dispose()
        {
            // Disconnects only when a handle exists, and zeroes it so a repeated Dispose skips the
            // native call.
            if (stream.ToInt64() != 0)
                IPC_Disconnect(ref stream);
            stream = IntPtr.Zero;
        }

        //
        // IPC Private methods
        // 
        private bool GetString(IntPtr pstr, out string str)
        {
            // Uses two calls: the first, with a null buffer, puts the needed length in wide
            // characters into string_len, and the second fills a StringBuilder of that capacity. A
            // nonzero result from either call gives false and null.
            uint string_len = 0;
            if (IPC_ReadString(pstr, null, ref string_len) == 0)
            {
                StringBuilder s = new StringBuilder((int)string_len);
                if (IPC_ReadString(pstr, s, ref string_len) == 0)
                {
                    str = s.ToString();
                    return true;
                }
            }
            str = null;
            return false;
        }
   }
}
