namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    ///     An instance of <see cref="IpcServer{T}" /> that uses JSON for serialization /
    ///     deserialization, and telecommunications between <see cref="IpcServer{T}" />,
    ///     and <see cref="IpcClient" />.
    /// </summary>
    /// <seealso cref="IpcServer{T}" />
    internal sealed class IpcServerJava : IpcServer<IpcServerJava>
    {
        /// <summary>
        ///     Gets an instance of <see cref="IpcFormatterJson" /> for use to serialize / deserialize requests
        ///     to send to <see cref="IpcClient" />.
        /// </summary>
        protected override IpcFormatter IpcFormatter
        {
            // The JSON formatter paired with the Java client process.
            get { return _IpcJsonFormatter; }
        }

        /// <summary>
        ///     Gets an instance of <see cref="IpcClientProcessJava" /> for use in process management of
        ///     <see cref="IpcClient" />.
        /// </summary>
        public override IpcClientProcess IpcClientProcess
        {
            // Process manager for the Java client; its standard streams carry the packets.
            get { return _IpcClientProcessJava; }
        }

        /// <summary>
        ///     The backing store for a <see cref="IpcFormatterJson" /> instance.
        /// </summary>
        private readonly IpcFormatterJson _IpcJsonFormatter = new IpcFormatterJson();

        /// <summary>
        ///     The backing store for a <see cref="IpcClientProcessJava" /> instance.
        /// </summary>
        private readonly IpcClientProcessJava _IpcClientProcessJava = new IpcClientProcessJava();
    }
}
