/*
 * Turns IPC packets and their payloads into UTF-8 JSON text and back. Serialize writes each value
 * with no separator. Both Deserialize methods share one cached JsonTextReader per StreamReader,
 * and that reader accepts several top-level values in a row, so successive packets are read off
 * the same client output. The packet-aware Deserialize reads a payload that follows a header
 * packet and folds it into that packet. The nested ReadStream gathers an incoming byte stream into
 * a string, either up to a byte count given in a packet or until braces balance, and keeps a UTF-8
 * character that is split across reads whole.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    ///     Class to server the serialization / deserializion of IpcPackets to/from JSON Strings.
    /// </summary>
    internal sealed class IpcFormatterJson : IpcFormatter
    {
        #region Class Member Variables

        /// <summary>
        ///     An instance of <see cref="JsonSerializer" /> used for serialization and deserialization.
        /// </summary>
        private JsonSerializer _Json = new JsonSerializer();

        /// <summary>
        /// Reader last passed to GetStreamingDeserializer; it is compared by reference to decide
        /// whether the cached JSON reader can be reused.
        /// </summary>
        private StreamReader _StreamReader;

        /// <summary>
        /// JSON reader built over _StreamReader; it keeps its position between calls, so each
        /// Deserialize continues where the previous one stopped.
        /// </summary>
        private JsonTextReader _JsonReader;

        #endregion

        #region Internal Methods

        internal override T Deserialize<T>(StreamReader stream)
        {
            GetStreamingDeserializer(stream);
            return _Json.Deserialize<T>(_JsonReader);
        }

        /// <summary>
        ///     Deserializes a stream into an object.
        /// </summary>
        /// <param name="stream">The stream to deserialize from.</param>
        /// <returns>The deserialized object.</returns>
        internal override T Deserialize<T>(StreamReader stream, IpcPacket ipcPacket, IIpcServer ipcServer)
        {
            GetStreamingDeserializer(stream);
            // The payload is first read as an untyped value and then turned back into JSON text,
            // so the packet can carry it as a string.
            var data = _Json.Deserialize(_JsonReader);
            DebugLog.Current.Write(DebugLog.EntryType.Debug, "Deserialized data object for session " +
                (ipcPacket == null ? (object)null : ipcPacket.SessionId));
            var dataSerialized = JsonConvert.SerializeObject(data);
            if (ipcPacket == null)
            {
                if (!String.IsNullOrEmpty(dataSerialized))
                    return JsonConvert.DeserializeObject<T>(dataSerialized);
                return default(T);
            }
            // With a header packet, Cmd becomes the DataCmd the header announced and Data becomes
            // the payload text; the cast to T then returns the same packet object.
            ipcPacket.Cmd = ipcPacket.DataCmd;
            ipcPacket.Data = dataSerialized;
            return ipcPacket as T;
        }

        /// <summary>
        ///     Serializes an object into a stream.
        /// </summary>
        /// <param name="stream">The stream to serialize to.</param>
        /// <param name="graph">The object to serialize.</param>
        internal override void Serialize(Stream stream, object graph)
        {
            // No separator or length prefix is written, so the reading side splits values by
            // parsing; SendCommand flushes the stream after this call while holding its lock.
            var content = JsonConvert.SerializeObject(graph);
            // Encoding.UTF8.GetBytes emits no byte-order mark, so only the JSON text reaches the
            // stream.
            var bytes = System.Text.Encoding.UTF8.GetBytes(content);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        ///     Attaches a JsonTextReader and JsonSerializer to the stream and returns the JsonTextReader.
        /// </summary>
        /// <param name="stream">The stream to attach to.</param>
        /// <returns>The JsonTextReader.</returns>
        internal override JsonTextReader GetStreamingDeserializer(StreamReader stream)
        {
            // A null stream drops the cached pair and the method returns null, which
            // ReadNextIpcPacket treats as having no reader.
            if (stream == null)
            {
                _StreamReader = null;
                _JsonReader = null;
            }
            else if (!ReferenceEquals(_StreamReader, stream))
            {
                // A different reader object gets a fresh JsonTextReader; SupportMultipleContent
                // lets one reader parse concatenated top-level values instead of stopping after
                // the first.
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Creating new deserializer for stream with hash code " + stream.GetHashCode());
                _StreamReader = stream;
                _JsonReader = new JsonTextReader(stream)
                {
                    SupportMultipleContent = true
                };
            }
            if (_JsonReader != null)
            {
                // After a value is deserialized, the reader sits on its closing EndObject;
                // advancing moves it onto the start of the next value, and this Read may block
                // until that value arrives.
                if (_JsonReader.TokenType == JsonToken.EndObject)
                {
                    _JsonReader.Read();
                }
                DebugLog.Current.Write(DebugLog.EntryType.Debug, "Next JSON token type: " + _JsonReader.TokenType);
            }
            return _JsonReader;
        }

        #endregion

        /// <summary>
        /// Collects an incoming stream into a string with chained asynchronous reads and sets the
        /// given event when done. With a byte size taken from the packet, it stops once that many
        /// bytes are in. Without a size, it stops when the braces seen outside string literals
        /// balance.
        /// </summary>
        private class ReadStream
        {
            #region Class Member Variables

            /// <summary>
            ///     The buffer size for the read.
            /// </summary>
            private const int BufferSize = 9000;

            /// <summary>
            /// Reused for every read; the next read is only started after the previous read's bytes
            /// have been appended.
            /// </summary>
            private readonly byte[] buffer;

            private readonly Stream _inStream;

            private readonly StringBuilder _Str = new StringBuilder();

            /// <summary>
            /// Count of '{' minus '}' seen outside string literals; it is only updated in the
            /// unsized mode.
            /// </summary>
            private int _OpenBraceCount;

            /// <summary>
            /// True while the brace counter is inside a JSON string, so braces there are ignored;
            /// the flag carries across reads.
            /// </summary>
            private bool _IsUnterminatedString;

            private readonly System.Threading.ManualResetEvent _manualResetEvent;

            /// <summary>
            /// Byte count announced in the packet's Data; null selects brace counting instead.
            /// </summary>
            private int? _StreamSize;

            private IpcPacket _KeepAlive;

            private int _KeepAliveCnt;

            private IIpcServer _IpcServer;

            /// <summary>
            /// Bytes still expected. This counts bytes while _Str counts chars, so the two differ
            /// once multibyte characters appear.
            /// </summary>
            private Int32 _BytesRemaining;

            private byte[] _PartialCodepointBuffer;

            private int _PartialCodepointLength;

            #endregion

            #region Internal Properties

            internal String Received { get { return _Str.ToString(); } }

            #endregion

            #region Internal Constructor

            /// <summary>
            ///     Create an instance to receive messages from an inward stream.
            /// </summary>
            /// <param name="stream">The stream to receive from.</param>
            /// <param name="manualResetEvent">The manual reset event to fire when the whole message is received.</param>
            /// <param name="ipcPacket">The ipc packet to use when sending keep alive messages</param>
            /// <param name="ipcServer">The server used to send keep alive messages</param>
            internal ReadStream(Stream stream, System.Threading.ManualResetEvent manualResetEvent, IpcPacket ipcPacket, IIpcServer ipcServer)
            {
                _inStream = stream;
                _manualResetEvent = manualResetEvent;
                buffer = new byte[BufferSize];
                // A missing packet or empty Data means no size is known; otherwise Data must be a
                // decimal byte count, and Int32.Parse throws on anything else.
                if (ipcPacket == null 
                    || ipcPacket.Data == null 
                    || String.IsNullOrEmpty(ipcPacket.Data.ToString()))
                {
                    _StreamSize = null;
                }
                else
                {
                    _StreamSize = Int32.Parse(ipcPacket.Data.ToString());
                }
                _IpcServer = ipcServer;
                _BytesRemaining = _StreamSize ?? 0;
                // The keep-alive packet reuses the incoming packet's session id.
                _KeepAlive = ipcPacket == null ? null : new IpcPacket
                {
                    Cmd = IpcPacket.CmdType.KeepAlive,
                    SessionId = ipcPacket.SessionId
                };
            }

            #endregion

            #region Internal Methods

            internal ReadStream Read()
            {
                // The first read is capped at both the buffer size and the announced size. With a
                // size of 0 it asks for 0 bytes, EndRead returns 0 and the event is set at once.
                var byteLeftToRead = _StreamSize ?? Int32.MaxValue;
                var bytesToRead = Math.Min(buffer.Length, byteLeftToRead);
                _inStream.BeginRead(buffer, 0, bytesToRead, OnCompletedRead, null);
                return this;
            }

            #endregion

            #region Private Methods

            private void OnCompletedRead(IAsyncResult asyncResult)
            {
                const string CALLER = "ReadStream.OnCompletedRead";
                // Zero bytes means the stream ended; the event is set whether or not the message
                // is complete.
                var bytesRead = _inStream.EndRead(asyncResult);
                if (bytesRead == 0)
                {
                    DebugLog.Current.Write(CALLER, DebugLog.EntryType.Warning, "bytesRead is 0");
                    _manualResetEvent.Set();
                    return;
                }
                if (!_StreamSize.HasValue)
                {
                    appendBufferToString(buffer, bytesRead, true);
                    // Balanced braces end the read: for {"a":{}} the count goes 1, 2, 1, 0. A
                    // chunk containing no brace at all also leaves 0 and ends the read.
                    if (_OpenBraceCount == 0)
                    {
                        DebugLog.Current.Write(CALLER, DebugLog.EntryType.Warning, "_StreamSize was null with a complete json string. Total json size: " + _Str.Length);
                        _manualResetEvent.Set();
                    }
                    else
                    {
                        DebugLog.Current.Write(CALLER, DebugLog.EntryType.Warning, "_StreamSize was null, but do not have a complete json string. Current json size: " + _Str.Length);
                        _inStream.BeginRead(buffer, 0, buffer.Length, OnCompletedRead, null);
                    }
                    return;
                }
                appendBufferToString(buffer, bytesRead);
                _BytesRemaining -= bytesRead;
                // More bytes arrived than announced. readSize is the size plus the overshoot, so a
                // size of 100 with a remainder of -20 gives 120.
                if (_BytesRemaining < 0)
                {
                    var readSize = _StreamSize.Value - _BytesRemaining;
                    DebugLog.Current.Write(CALLER, DebugLog.EntryType.Warning,
                        String.Format("Have read stream size that is larger!! StreamSize: {0}, ReadSize: {1}, NewReadSize: {2}, Str if < 30000: {3}",
                            _StreamSize.Value,
                            readSize,
                            readSize < 30000 ? _Str.ToString() : String.Empty));
                    _manualResetEvent.Set();
                }
                else if (_BytesRemaining == 0)
                {
                    DebugLog.Current.Write(CALLER, DebugLog.EntryType.Warning, "Have read stream size: " + _StreamSize.Value + " bytes = " + _Str.Length + " chars");
                    _manualResetEvent.Set();
                }
                else
                {
                    DebugLog.Current.Write(CALLER, DebugLog.EntryType.Debug,
                        String.Format("Have read: {0}, of {1}",
                            _StreamSize.Value - _BytesRemaining,
                            _StreamSize));
                    // The next read asks for at most the remaining bytes, so it cannot run past
                    // the announced size.
                    _inStream.BeginRead(buffer, 0, Math.Min(buffer.Length, _BytesRemaining), OnCompletedRead, null);
                    // The post-increment compares the old value, so the keep-alive goes out on the
                    // sixth continuing read (counter 5 > 4) and the counter then resets. The
                    // counter does not advance when there is no server or packet.
                    if (_IpcServer != null && _KeepAlive != null && _KeepAliveCnt++ > 4)
                    {
                        _IpcServer.SendCommand(_KeepAlive);
                        _KeepAliveCnt = 0;
                    }
                }
            }

            //UTF-8 string lengths do not match their buffer sizes, so we generally have to recode them when we receive streams.
            private void appendBufferToString(byte[] buffer, int count, bool update_bracecount = false)
            {
                // An empty builder means a new message, so the brace and string state are reset.
                if (_Str.Length == 0)
                {
                    _OpenBraceCount = 0;
                    _IsUnterminatedString = false;
                }
                var source_bytes = buffer;
                //To decode UTF8-encoded data, We have to handle a special situation where we have a stream with a multibyte character spans
                //a buffer boundary. If that happens, we have to copy the end of the buffer first to preserve it throughout
                if (_PartialCodepointLength > 0)
                {
                    // Carried bytes already sit at the front of _PartialCodepointBuffer; the new
                    // bytes go after them and count covers both. The buffer is BufferSize + 3
                    // long, room for a full read plus three carried bytes.
                    source_bytes = _PartialCodepointBuffer;
                    Array.Copy(buffer, 0, source_bytes, _PartialCodepointLength, count);
                    count += _PartialCodepointLength;
                }
                //DetectPartialCodepoint
                _PartialCodepointLength = DetectPartialCodepoint(source_bytes, count);
                count -= _PartialCodepointLength;
                if (count > 0)
                {
                    var str = Encoding.UTF8.GetString(source_bytes, 0, count);
                    if (update_bracecount)
                    {
                        // The brace counter sees each piece before it is appended, because it
                        // reads the last char of _Str as the preceding character.
                        UpdateBraceCount(str);
                    }
                    _Str.Append(str);
                }
                if (_PartialCodepointLength > 0)
                {
                    if (_PartialCodepointBuffer == null)
                    {
                        _PartialCodepointBuffer = new byte[BufferSize + 3];
                    }
                    for(int i = 0; i < _PartialCodepointLength; i++)
                    {
                        _PartialCodepointBuffer[i] = source_bytes[count + i];
                    }
                }
            }

            /// <summary>
            /// Returns how many trailing bytes belong to a character that cannot finish within
            /// count: a four-byte lead three from the end, a three- or four-byte lead two from the
            /// end, or any lead byte in the last position. Continuation bytes are below 0xC0 and
            /// never match, so a complete character at the end gives 0.
            /// </summary>
            private int DetectPartialCodepoint(byte[] buffer, int count)
            {
                //3-byte character
                if (count >= 3 && buffer[count-3] >= 0xF0)
                {
                    return 3;
                }
                //2-byte character
                if (count >= 2 && buffer[count - 2] >= 0xE0)
                {
                    return 2;
                }
                //1-byte character
                if (count >= 1 && buffer[count - 1] >= 0xC0)
                {
                    return 1;
                }
                return 0;
            }

            private void UpdateBraceCount(string part)
            {
                // neighbor holds the previous character, seeded from the end of _Str so that
                // escapes split across reads are still seen.
                char neighbor = '\0';
                if (_Str.Length > 0)
                {
                    neighbor = _Str[_Str.Length-1];
                    var slashes = 0;
                    // An even run of trailing backslashes is made of escaped pairs, so the last
                    // one escapes nothing. With two trailing backslashes the count is 2 and
                    // neighbor is cleared.
                    while (slashes < _Str.Length && _Str[_Str.Length - 1 - slashes] == '\\')
                    {
                        slashes++;
                    }
                    if (neighbor == '\\' && slashes % 2 == 0)
                    {
                        neighbor = '\0';
                    }
                }
                foreach(var c in part)
                {
                    if (_IsUnterminatedString)
                    {
                        // A quote preceded by an escaping backslash does not end the string, so braces
                        // inside string values are not counted.
                        if (c == '"' && neighbor != '\\')
                        {
                            _IsUnterminatedString = false;
                        }
                        else if (c == '\\' && neighbor == '\\')
                        {
                            // A backslash following an escaping backslash is a literal one;
                            // clearing neighbor keeps it from escaping a following quote.
                            neighbor = '\0';
                            continue;
                        }
                    }
                    else
                    {
                        if (c == '"')
                        {
                            _IsUnterminatedString = true;
                        }
                        else if (c == '{')
                        {
                            _OpenBraceCount++;
                        }
                        else if (c == '}')
                        {
                            _OpenBraceCount--;
                        }
                    }
                    neighbor = c;
                }
            }

            #endregion
        }
    }
}
