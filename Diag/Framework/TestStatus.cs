/*
 * Sends a ping with a test result. The status name becomes the error text, and the product, item,
 * value and current scan GUID are sent as parameters. Constructing the object sends it.
 */
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public class TestStatus : Ping
    {
        public static void SendPing(SdRptTbl.StatusType status, string productShortName, string item, string value)
        {
            new TestStatus(status, productShortName, item, value);
        }

        internal TestStatus(SdRptTbl.StatusType status, string productShortName, string item, string value)
        {
            Module = "Test_Status";
            Error = status.ToString();
            ParameterList.Add(new Parameter("Product_Name", productShortName));
            ParameterList.Add(new Parameter("Item", item));
            ParameterList.Add(new Parameter("Value", value));
            ParameterList.Add(new Parameter("Scan_Id", ScriptEngine.Current.ScanGuid));
            Send();
        }
    }
}
