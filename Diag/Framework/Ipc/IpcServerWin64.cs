namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    ///     An instance of <see cref="IpcServer{T}" /> that uses Binary for serialization /
    ///     deserialization, and telecommunications between <see cref="IpcServer{T}" />, and <see cref="IpcClient" />.
    /// </summary>
    internal sealed class IpcServerWin64 : IpcServer<IpcServerWin64>
    {
        /// <summary>
        ///     Gets an instance of <see cref="IpcFormatterBinary" /> for use to serialize / deserialize requests
        ///     to send to <see cref="IpcClient" />.
        /// </summary>
        protected override IpcFormatter IpcFormatter
        {
            // The binary formatter paired with the Win64 client process.
            get { return _IpcFormatterBinary; }
        }

        /// <summary>
        ///     Gets an instance of <see cref="IpcClientProcessWin64" /> for use in process management of the
        ///     <see cref="IpcClient" />.
        /// </summary>
        public override IpcClientProcess IpcClientProcess
        {
            // Process manager for the Win64 client; its standard streams carry the packets.
            get { return _IpcClientProcessWin64; }
        }

        /// <summary>
        ///     The backing store for a <see cref="IpcFormatterBinary" /> instance.
        /// </summary>
        private readonly IpcFormatterBinary _IpcFormatterBinary = new IpcFormatterBinary();

        /// <summary>
        ///     The backing store for a <see cref="IpcClientProcessWin64" /> instance.
        /// </summary>
        private readonly IpcClientProcessWin64 _IpcClientProcessWin64 = new IpcClientProcessWin64();
    }
}
