/*
 * Base for wire formats that read and write IPC objects over process streams;
 * GetStreamingDeserializer returns null unless a subclass supplies a JSON reader.
 */
using System.IO;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    internal abstract class IpcFormatter
    {
        internal abstract T Deserialize<T>(StreamReader stream) where T : class;
        internal abstract T Deserialize<T>(StreamReader stream, IpcPacket ipcPacket, IIpcServer ipcServer) where T:class;
        internal abstract void Serialize(Stream stream, object graph);
        internal virtual JsonTextReader GetStreamingDeserializer(StreamReader stream)
        {
            return null;
        }
    }
}
