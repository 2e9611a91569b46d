using System;
using System.Threading;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    ///     A template singleton Ipc Server.
    ///
    ///     Use this class to pipe a message to the correct Ipc Client for execution of your code.
    /// </summary>
    /// <typeparam name="T">
    ///     The type of <see cref="T:IpcServer{T}" /> to instantiate as a singleton.
    ///     This is required due to a language restriction around generic static variables.
    /// </typeparam>
    internal abstract class IpcServer<T> : IpcServer where T : IpcServer, new()
    {
        /// <summary>
        ///     An instance of <see cref="T" /> to act as a singleton.
        ///     This is required due to a language restriction around generic static variables.
        /// </summary>
        private static T _Instance;

        /// <summary>
        /// Guards creation and replacement of the singleton instance.
        /// </summary>
        private static readonly Object _SingletonMutex = new Object();

        /// <summary>
        ///     Gets an instance of <see cref="T" /> to act as a singleton.
        ///     This is required due to a language restriction around generic static variables.
        /// </summary>
        private static T _Current
        {
            get
            {
                lock (_SingletonMutex)
                {
                    // A failed or stopped server is replaced by a new one on next access, so
                    // callers never receive a dead instance from this property.
                    if (_Instance == null || _Instance.State == IpcState.Failed || _Instance.State == IpcState.Stopped)
                    {
                        var reason = _Instance == null ? "NULL instance" : _Instance.State.ToString();
                        DebugLog.Current.Write("IpcServer.Current.get", DebugLog.EntryType.Debug, "Starting : IpcServer due to state: " + reason);
                        _Instance = new T();
                    }
                    return _Instance;
                }
            }
        }

        internal static IIpcServer Current { get { return _Current; } }

        static IpcServer()
        {
            // Registered once per closed generic type, so each server kind is shut down at
            // application exit.
            CommonEvents.DuringAppShutdown += (o, a) => Dispose();
        }

        private static void Dispose()
        {
            // The instance is taken and cleared under the lock, but disconnected outside it, so a
            // slow shutdown does not block access to the singleton.
            T instanceCopy = null;
            lock (_SingletonMutex)
            {
                instanceCopy = _Instance;
                _Instance = null;
            }
            if (instanceCopy != null
                && (instanceCopy.State == IpcState.Running || instanceCopy.State == IpcState.Starting))
            {
                instanceCopy.Disconnect();
            }
        }
    }

    /// <summary>
    ///     The abstract base class for a singleton Ipc server.
    /// </summary>
    internal abstract class IpcServer : IIpcServer
    {
        #region Constants, Enums and Readonly values

        /// <summary>
        ///     Expresses the status of the <see cref="IpcServer" />.
        /// </summary>
        internal enum IpcState
        {
            /// <summary>
            ///     The <see cref="IpcServer" /> is in a stopped state, and is not ready to bridge any requests for execution.
            /// </summary>
            Stopped,

            /// <summary>
            ///     The <see cref="IpcServer" /> is in startup, and is about to bridge a request for execution will be available
            ///     shortly.
            /// </summary>
            Starting,

            /// <summary>
            ///     The <see cref="IpcServer" /> is running and ready to bridge a request for execution.
            /// </summary>
            Running,

            /// <summary>
            ///     The <see cref="IpcServer" /> encountered an issue during startup and is not able to bridge requests for
            ///     execution.
            /// </summary>
            Failed
        }

        #endregion

        #region Protected Properties

        /// <summary>
        ///     Gets the <see cref="IpcFormatter" /> to use for the <see cref="IpcServer" />.
        /// </summary>
        protected abstract IpcFormatter IpcFormatter { get; }

        /// <summary>
        ///     Gets the <see cref="IpcClientProcess" /> to use for the <see cref="IpcServer" />.
        /// </summary>
        public abstract IpcClientProcess IpcClientProcess { get; }

        #endregion

        #region Private Member Variables

        /// <summary>
        ///     Holds the status of the current <see cref="IpcServer"/> object.
        /// </summary>
        internal IpcState State { get; set; }

        /// <summary>
        ///     Holds a <see cref="ManualResetEvent" /> used to check to see when the server has been started.
        /// </summary>
        private readonly ManualResetEvent _StartedEvent = new ManualResetEvent(false);

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor.
        /// </summary>
        protected IpcServer()
        {
            // Start only launches the client process while the state is still Starting.
            State = IpcState.Starting;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs the requested command.
        /// </summary>
        /// <param name="data">The data to send.</param>
        /// <param name="dataType">The type of data to send.</param>
        /// <param name="timeoutMs">The timeout in milliseconds.</param>
        /// <returns>The response.</returns>
        public IpcPacket Run(Object data, string dataType, int timeoutMs)
        {
            // Sends a command and blocks until the reply, a shutdown or the timeout; a timeout
            // returns a Timeout packet instead of throwing.
            var caller = new ObjectName().ToString();
            var ipcSession = new IpcSession();
            DebugLog.Current.Write(caller, DebugLog.EntryType.Message, "Sending Ipc Cmd to IpcClient for session: " + ipcSession.Id);
            SendCommand(new IpcPacket { SessionId = ipcSession.Id, Cmd = IpcPacket.CmdType.Command, Data = data, DataType = dataType, DataCmd = IpcPacket.CmdType.Command });
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // The extra 50 ms gives the client a chance to report its own timeout first; zero or
            // less waits without limit.
            if (!ipcSession.CompletedEvent.WaitOne(timeoutMs > 0 ? timeoutMs + 50 : -1))
            {
                DebugLog.Current.Write(caller, DebugLog.EntryType.Debug, ".Net code timed out.  Sending Ipc Cancel Cmd to IpcClient for session: " + ipcSession.Id);
                SendCommand(new IpcPacket { SessionId = ipcSession.Id, Cmd = IpcPacket.CmdType.Cancel });
                return new IpcPacket
                {
                    SessionId = ipcSession.Id,
                    Cmd = IpcPacket.CmdType.Timeout,
                    Data = string.Format("Timeout at: {0}, ms (parameter value: {1} ) waiting for command completed event",
                        sw.ElapsedMilliseconds,
                        timeoutMs)
                };
            }
            DebugLog.Current.Write(caller, DebugLog.EntryType.Debug, "Received Ipc Cmd from IpcClient for session: " + ipcSession.Id);
            return ipcSession.Result;
        }

        /// <summary>
        /// Sends a command whose table result is handed to the callbacks row by row as it is read
        /// from the stream.
        /// </summary>
        public void RunStreaming<TCol, TRow>(Object data, string dataType,
            Action<List<TCol>> process_columns,
            Action<TRow> process_row,
            int timeoutMs = 30000)
        {
            var caller = new ObjectName().ToString();
            var ipcSession = new IpcSession();
            var processed_rows = 0;
            ipcSession.ResponseDataHandler = (JsonTextReader jsonreader) =>
            {
                StreamData(jsonreader, process_columns, (TRow row) =>
                {
                    process_row(row);
                    processed_rows++;
                });
            };
            DebugLog.Current.Write(caller, DebugLog.EntryType.Message, "Sending Ipc Cmd to IpcClient for streaming session: " + ipcSession.Id);
            SendCommand(new IpcPacket { SessionId = ipcSession.Id, Cmd = IpcPacket.CmdType.Command, Data = data, DataType = dataType, DataCmd = IpcPacket.CmdType.Command });
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var processed_rows_previous = processed_rows;
            // The first wait uses the full timeout plus 50 ms; each later wait is the smaller of
            // the timeout and 10 s, repeating while new rows keep arriving.
            for (var wait_ms = timeoutMs > 0 ? timeoutMs + 50 : -1;
                !ipcSession.CompletedEvent.WaitOne(wait_ms);
                wait_ms = Math.Min(timeoutMs, 10000))
            {
                //Timeouts are considered as a failure to make progress, if we made progress, we keep the socket open
                if (processed_rows <= processed_rows_previous)
                {
                    DebugLog.Current.Write(caller, DebugLog.EntryType.Debug, ".Net code timed out.  Sending Ipc Cancel Cmd to IpcClient for streaming session: " + ipcSession.Id);
                    SendCommand(new IpcPacket { SessionId = ipcSession.Id, Cmd = IpcPacket.CmdType.Cancel });
                    throw new TimeoutException(string.Format("Timeout at: {0}, ms (parameter value: {1} ) waiting for command completed event",
                        sw.ElapsedMilliseconds,
                        timeoutMs));
                }
                processed_rows_previous = processed_rows;
            }
            DebugLog.Current.Write(caller, DebugLog.EntryType.Debug, "Received initial Ipc Cmd from IpcClient for streaming session: " + ipcSession.Id);
            var result = ipcSession.Result;
            switch(result.Cmd)
            {
                case IpcPacket.CmdType.Exception:
                    // Data is the exception read from the stream, or its JSON text.
                    throw new JavaException(result.Data as IpcClientJavaException ?? JsonConvert.DeserializeObject<IpcClientJavaException>(result.Data.ToString()));

                case IpcPacket.CmdType.Timeout:
                    var ex = new TimeoutException(".Net timed out");
                    DebugLog.Current.Write((new ObjectName()).ToString(), DebugLog.EntryType.Error, ex.ToString());
                    throw new JavaException(new IpcClientJavaException { Message = ex.Message, Exception = ex.ToString() });

                case IpcPacket.CmdType.Command: //Success case
                    return;

                default:
                    var msg = string.Format("Invalid command was returned. Cmd={0}, DataType={1}, Data={2}", result.Cmd, result.DataType, result.Data);
                    DebugLog.Current.Write((new ObjectName()).ToString(), DebugLog.EntryType.Error, msg);
                    throw new ApplicationException(msg);
            }
        }

        /// <summary>
        /// Expects an object shaped as {"Columns":[...],"Rows":[{...},...]}; columns are passed on
        /// before any row is read.
        /// </summary>
        private void StreamData<TCol, TRow>(JsonTextReader reader,
            Action<List<TCol>> process_columns,
            Action<TRow> process_row)
        {
            DebugLog.Current.Write(DebugLog.EntryType.Debug, "Deserializing table object");
            var serializer = new JsonSerializer();
            // The reader may already rest on the StartObject, so it is not forced to advance.
            StreamExpectNext(reader, JsonToken.StartObject, null, false);
            StreamExpectNext(reader, JsonToken.PropertyName, "Columns");
            StreamExpectNext(reader, JsonToken.StartArray);
            process_columns(serializer.Deserialize<List<TCol>>(reader));
            StreamExpectNext(reader, JsonToken.PropertyName, "Rows");
            StreamExpectNext(reader, JsonToken.StartArray);
            var row_count = 0;
            try
            {
                // Advances onto the first row, or onto the EndArray of an empty table.
                reader.Read();
                while (reader.TokenType == JsonToken.StartObject)
                {
                    process_row(serializer.Deserialize<TRow>(reader));
                    row_count++;
                    reader.Read();
                    if (row_count % 1000 == 0)
                    {
                        DebugLog.Current.Write(DebugLog.EntryType.Debug, "Processed " + row_count + " rows");
                    }
                }
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Processed " + row_count + " rows, ending with token type " + reader.TokenType);
            }
            catch (Exception e)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Processed " + row_count + " rows before exception: " + e.ToString());
                throw;
            }
            StreamExpectNext(reader, JsonToken.EndObject);
        }

        /// <summary>
        /// Checks that the reader is on the expected token, optionally with the given property
        /// name; must_advance false reads only when not already there.
        /// </summary>
        private void StreamExpectNext(JsonTextReader reader, JsonToken token_type, string token_value = null, bool must_advance = true)
        {
            if (must_advance || reader.TokenType != token_type)
            {
                reader.Read();
            }
            if (reader.TokenType != token_type)
            {
                throw new InvalidOperationException("Error: unexpected token type " + reader.TokenType + " when " + token_type + " was expected");
            }
            if (token_value != null && token_value != (reader.Value ?? "").ToString())
            {
                throw new InvalidOperationException("Error: unexpected token value " + (reader.Value ?? "(null)").ToString() + " when " + token_value + " was expected");
            }
        }

        /// <summary>
        ///     Attempts to start the <see cref="IpcServer" /> ,so that it is ready to bridge of any requests for execution.
        /// </summary>
        public void Start()
        {
            if (State != IpcState.Starting)
                return;

            IpcClientProcess.Launch(this, _StartedEvent);
        }

        /// <summary>
        ///     Disconnects the IpcServer and cleans up resources.
        /// </summary>
        internal void Disconnect()
        {
            // The shutdown request may fail because the process has already gone; disconnecting
            // continues regardless.
            try
            {
                SendCommand(new IpcPacket { Cmd = IpcPacket.CmdType.Shutdown });
            }
            catch
            {
            }

            State = IpcState.Stopped;
            DebugLog.Current.Write("IpcServer.Disconnect", DebugLog.EntryType.Debug, String.Empty);
            if (IpcClientProcess == null)
                return;
            IpcClientProcess.Dispose();
        }

        /// <summary>
        ///     Listens for responses to a command that was previously sent.
        ///     It dispatches them to the right callers.
        /// </summary>
        internal void ListenForResponses()
        {
            try
            {
                IpcPacket ipcPacket;

                // The first packet from the client must be Started; anything else stops the server
                // and releases the start waiter.
                if (ReadNextIpcPacket(out ipcPacket) && ipcPacket.Cmd == IpcPacket.CmdType.Started)
                {
                    State = IpcState.Running;
                    _StartedEvent.Set();
                }
                else
                {
                    string msg = ipcPacket == null ? "ipcPacket is NULL" : "ipcPacket.Cmd=" + ipcPacket.Cmd;
                    DebugLog.Current.Write("IpcServer.ListenForResponses", DebugLog.EntryType.Debug, "Stopped IpcServer due to ReadNextIpcPacket() error: " + msg);
                    State = IpcState.Stopped;
                    _StartedEvent.Set();
                    return;
                }

                State = IpcState.Running;
                _StartedEvent.Set();

                // Runs until a packet cannot be read, which happens when the stream ends or fails.
                while (ReadNextIpcPacket(out ipcPacket))
                {
                    switch (ipcPacket.Cmd)
                    {
                        case IpcPacket.CmdType.KeepAlive:
                            {
                                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Received Keepalive from IpcClient");
                                break;
                            }

                        case IpcPacket.CmdType.Command:
                        case IpcPacket.CmdType.Cancel:
                        case IpcPacket.CmdType.Exception:
                            {
                                HandleIpcPacketsFromClient(ipcPacket);
                                break;
                            }
                    }
                }
            }
            catch
            {
            }

            // Every waiting caller is released with a Shutdown result so none waits out its
            // timeout.
            ShutdownAllSessions();
            DebugLog.Current.Write("IpcServer.ListenForResponses", DebugLog.EntryType.Debug, "Stopped IpcServer as shutting down");
            State = IpcState.Stopped;
        }

        private void ShutdownAllSessions()
        {
            var sessions = IpcSession.RemoveAll();

            foreach (var session in sessions)
            {
                session.Result = new IpcPacket { Cmd = IpcPacket.CmdType.Shutdown };
                session.CompletedEvent.Set();
            }
        }

        #endregion

        #region Private Methods

        private void HandleIpcPacketsFromClient(IpcPacket ipcPacket)
        {
            // The session is removed when its reply arrives, so a second reply for the same id is
            // dropped.
            var ipcSession = IpcSession.Remove(ipcPacket.SessionId);
            if (ipcSession == null)
                return;
            ipcSession.Result = ipcPacket;
            ipcSession.CompletedEvent.Set();
        }

        /// <summary>
        /// Reads one packet; a DataSize packet is acknowledged and its data body read, then
        /// returned in place of the DataSize header.
        /// </summary>
        private bool ReadNextIpcPacket(out IpcPacket ipcPacket)
        {
            try
            {
                ipcPacket = IpcFormatter.Deserialize<IpcPacket>(IpcClientProcess.StandardOutput);
                if (ipcPacket == null)
                {
                    return false;
                }
                else if (ipcPacket.Cmd == IpcPacket.CmdType.DataSize)
                {
                    // The client waits for this Ack before sending the data body.
                    SendCommand(new IpcPacket { Cmd = IpcPacket.CmdType.Ack, SessionId = ipcPacket.SessionId });
                    var ipcSession = IpcSession.Find(ipcPacket.SessionId);
                    if (ipcSession != null && ipcSession.ResponseDataHandler != null)
                    {
                        // Streaming sessions read the body straight from the process output
                        // through the shared reader.
                        var jsonReader = IpcFormatter.GetStreamingDeserializer(IpcClientProcess.StandardOutput);
                        if (jsonReader != null)
                        {
                            try
                            {
                                if (ipcPacket.DataCmd == IpcPacket.CmdType.Exception)
                                {
                                    ipcPacket.Data = new JsonSerializer().Deserialize<IpcClientJavaException>(jsonReader);
                                    ipcPacket.Cmd = IpcPacket.CmdType.Exception;
                                    return true;
                                }
                                else
                                {
                                    DebugLog.Current.Write(DebugLog.EntryType.Debug, "Passing to ResponseDataHandler");
                                    ipcSession.ResponseDataHandler(jsonReader);
                                }
                            }
                            catch (Exception e)
                            {
                                DebugLog.Current.Write(DebugLog.EntryType.Error, "Exception caught out of ResponseDataHandler: " + e.ToString());
                                // The session gets the error, and the listener stops since the stream position is unknown.
                                ipcPacket.Cmd = IpcPacket.CmdType.Exception;
                                ipcPacket.Data = new IpcClientJavaException { Message = e.Message, Exception = e.ToString() };
                                HandleIpcPacketsFromClient(ipcPacket);
                                throw;
                            }
                            // After the handler consumed the rows, the packet is returned as the
                            // real command with empty data to complete the session.
                            ipcPacket.Cmd = ipcPacket.DataCmd;
                            ipcPacket.Data = "";
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }
                // Sessions without a streaming handler get the whole body read into Data.
                ipcPacket = IpcFormatter.Deserialize<IpcPacket>(IpcClientProcess.StandardOutput, ipcPacket, this);
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Error, ex.Message);
            }
            ipcPacket = null;
            return false;
        }

        #endregion

        /// <summary>
        ///     Send a command to the client to be executed.
        /// </summary>
        /// <param name="ipcPacket">The ipcPacket to send.</param>
        public void SendCommand(IpcPacket ipcPacket)
        {
            // Keep-alives, acks and cancels all go through here, so they fail once the server
            // leaves Running.
            if (State != IpcState.Running)
                throw new InvalidOperationException("Client process is not running.");

            // Locking the formatter keeps packets from several threads from interleaving on the
            // input stream.
            lock (IpcFormatter)
            {
                var stream = IpcClientProcess.StandardInput.BaseStream;
                IpcFormatter.Serialize(stream, ipcPacket);
                stream.Flush();
            }
        }
    }
}
