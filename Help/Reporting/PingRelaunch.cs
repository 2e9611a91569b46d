using Alvovio.Diag.Framework;

namespace Alvovio.Help.Reporting
{
    /// <summary>
    /// Sends one ping telling how the program was relaunched (the reboot type, or why it is unknown).
    /// </summary>
    internal class PingRelaunch : Ping
    {
        internal PingRelaunch(string rebootType)
        {
            this.Module = "Relaunch";
            this.ParameterList.Add(new Parameter("RebootType", rebootType));
            Send();
        }
    }
}
