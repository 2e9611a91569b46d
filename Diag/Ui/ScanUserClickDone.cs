/*
 * Sends a scan-done ping under a fixed module name, with the total seconds attached as text.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    public class ScanUserClickDone : Ping
    {
        public void SendPing(double totalsecs)
        {
            Module = "Scan_User_Click_Done";
            ParameterList.Add(new Parameter("Total_Secs", totalsecs.ToString()));

            Send();
        }
    }
}
