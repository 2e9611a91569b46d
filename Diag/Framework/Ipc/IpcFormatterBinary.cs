/*
 * Implements the IPC format with BinaryFormatter on the stream's underlying BaseStream;
 * Deserialize returns null when the result is not a T. Streaming is unsupported:
 * GetStreamingDeserializer inherits the null result.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    internal sealed class IpcFormatterBinary : IpcFormatter
    {
        internal override T Deserialize<T>(StreamReader stream)
        {
            return _BinaryFormatter.Deserialize(stream.BaseStream) as T;
        }
        internal override T Deserialize<T>(StreamReader stream, IpcPacket ipcPacket, IIpcServer ipcServer)
        {
            // Packet-aware deserialization has no binary form, so any call throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        internal override void Serialize(Stream stream, object graph)
        {
            _BinaryFormatter.Serialize(stream, graph);
        }

        readonly BinaryFormatter _BinaryFormatter = new BinaryFormatter();
    }
}
