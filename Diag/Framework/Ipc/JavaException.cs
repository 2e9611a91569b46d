using System;
using System.Text;

namespace Alvovio.Diag.Framework.Ipc
{
    /// <summary>
    /// Wraps an exception reported by the client, keeping its remote stack trace in Data.
    /// </summary>
    [Serializable]
    public sealed class JavaException : Exception
    {
        private const string JavaStacktrace = "JavaStacktrace";

        /// <summary>
        /// Create a new instance of a <see cref="JavaException" />.
        /// </summary>
        /// <param name="ipcClientJavaException">The IPC exception with client java title and results.</param>
        public JavaException(IpcClientJavaException ipcClientJavaException)
        : base(ipcClientJavaException.Message)
        {
            Data.Add(JavaStacktrace, ipcClientJavaException.Exception);
        }

        public override string ToString()
        {
            var stackTrace = new StringBuilder("Remote Java stacktrace:");
            stackTrace.AppendLine();
            // The remote trace is printed before the local one.
            stackTrace.AppendLine(Data[JavaStacktrace].ToString());
            stackTrace.AppendLine();
            stackTrace.AppendLine(base.ToString());

            return stackTrace.ToString();
        }
    }
}
