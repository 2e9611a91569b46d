using System;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    ///     The ipc packet.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    internal class IpcPacket
    {
        #region Cmd Type Enumeration

        /// <summary>
        ///     The type to represent the cmd action.
        /// </summary>
        internal enum CmdType
        {
            /// <summary>
            /// See STATUS_KEEPALIVE
            /// </summary>
            KeepAlive,

            /// <summary>
            /// See STATUS_COMMAND
            /// </summary>
            Command,

            /// <summary>
            /// See STATUS_CANCEL
            /// </summary>
            Cancel,

            /// <summary>
            /// See STATUS_EXCEPTION
            /// </summary>
            Exception,
            
            /// <summary>
            /// See STATUS_SHUTDOWN
            /// </summary>
            Shutdown,

            /// <summary>
            ///     Client application started
            /// </summary>
            Started,

            /// <summary>
            ///     The command timed out.
            /// </summary>
            Timeout,

            /// <summary>
            ///     The the receipt of an IPC data size
            /// </summary>
            DataSize,

            /// <summary>
            ///     The acknowledgement that we have received a data size, so we can start sending the data stream
            /// </summary>
            Ack,
        }

        #endregion

        /// <summary>
        /// The cmd type for the packet.
        /// </summary>
        internal CmdType Cmd;

        /// <summary>
        /// The session for the packet.
        /// </summary>
        internal int SessionId;

        /// <summary>
        /// The data in the packet to transmit.
        /// </summary>
        internal object Data;

        /// <summary>
        ///     A string of supported data types. Not currently in active use
        /// </summary>
        internal string DataType;

        /// <summary>
        /// The reserved parameter that indicate which command the data belong to
        /// 
        /// One use for this parameter is to indicate if the packet contain 
        /// an exception after processing the command and the exception serialized at 
        /// other side is deserialized on this side.
        /// For this using, the DataCmd is Cmd.Exception.
        /// </summary>
        internal CmdType DataCmd;
    }
}
