using System;
using System.Threading;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    /// Provides a container for session related information between
    /// an <see cref="IpcServer"/> and an <see cref="IpcClient"/>.
    /// </summary>
    internal class IpcSession
    {
        /// <summary>
        /// Open sessions by id; replies from the client are matched to waiting callers here.
        /// </summary>
        private static readonly Dictionary<int, IpcSession> _Sessions = new Dictionary<int, IpcSession>();
        private static readonly Object _SessionsLock = new Object();

        private static int _SessionId;

        /// <summary>
        /// The Id of the session related information.
        /// </summary>
        internal int Id { get; private set; }

        /// <summary>
        /// The result of a command executed by an <see cref="IpcClient"/>.
        /// </summary>
        internal IpcPacket Result { get; set; }

        /// <summary>
        /// An instance of <see cref="ManualResetEvent"/> used to check whether or not
        /// a command has been completed or not.
        /// </summary>
        internal ManualResetEvent CompletedEvent { get; private set; }

        internal Action<JsonTextReader> ResponseDataHandler { get; set; }

        /// <summary>
        /// Create an instance of an <see cref="IpcSession"/>
        /// </summary>
        internal IpcSession()
        {
            // Stops before the counter wraps to negative or reused ids.
            if (_SessionId > Int32.MaxValue - 1)
                throw new ArithmeticException("Too many instances created.");

            Id = Interlocked.Increment(ref _SessionId);
            CompletedEvent = new ManualResetEvent(false);
            lock (_SessionsLock)
            {
                // Registered before the command is sent, so a fast reply always finds its session.
                _Sessions.Add(Id, this);
            }
        }

        /// <summary>
        /// Find the <see cref="IpcSession"/>
        /// </summary>
        /// <param name="id">The id of the <see cref="IpcSession"/> to find.</param>
        /// <returns>The session if found, otherwise null.</returns>
        internal static IpcSession Find(int id)
        {
            lock (_SessionsLock)
            {
                IpcSession ipcSession;
                return _Sessions.TryGetValue(id, out ipcSession) ? ipcSession : null;
            }
        }

        /// <summary>
        /// Removes the <see cref="IpcSession"/>.
        /// </summary>
        /// <param name="id">The id of the session to remove.</param>
        /// <returns>The session if found, or null otherwise.</returns>
        internal static IpcSession Remove(int id)
        {
            lock (_SessionsLock)
            {
                IpcSession ipcSession;
                if (_Sessions.TryGetValue(id, out ipcSession))
                    _Sessions.Remove(id);
                return ipcSession;
            }
        }

        /// <summary>
        /// Removes all <see cref="IpcSession"/> instances from the container.
        /// </summary>
        /// <returns>A list of all objects that were removed from the container.</returns>
        internal static List<IpcSession> RemoveAll()
        {
            lock (_SessionsLock)
            {
                var ipcSessions = new List<IpcSession>();

                foreach (var entry in _Sessions)
                {
                    ipcSessions.Add(entry.Value);
                }

                // Removed in a second pass because a dictionary cannot be changed while being
                // enumerated.
                foreach (var session in ipcSessions)
                {
                    _Sessions.Remove(session.Id);
                }

                return ipcSessions;
            }
        }
    }
}
