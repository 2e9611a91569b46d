/*
 * Exception text and message pair, which JbcCmd wraps in a JavaException when it times out.
 */
namespace Alvovio.Diag.Framework.Ipc
{
    public class IpcClientJavaException
    {
        public string Exception;
        public string Message;
    }
}
