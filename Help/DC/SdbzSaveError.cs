/*
 * Sends a diagnostic ping named SdbzSaveError, with no parameters, as soon as it is constructed.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Help.DC
{
    internal class SdbzSaveError : Ping
    {
        public static void SendPing()
        {
            new SdbzSaveError();
        }

        internal SdbzSaveError()
        {
            this.Module = "SdbzSaveError";
            Send();
        }
    }
}
