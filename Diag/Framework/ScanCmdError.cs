/*
 * Builds and sends error pings for failed script commands. Each SendPing overload constructs a
 * ScanCmdError and sends it. The string constructor sets the module, the status name and five
 * parameters. The exception constructor passes ex.ToString() as the error text and adds a Title
 * and an Md5 hash built from the exception type, the product and the stack trace, so failures with
 * the same values give the same hash.
 */
using System;
using Alvovio.Help;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    class ScanCmdError : Ping
    {
        public static void SendPing(SdCmdTbl.Status status, string scanGuid, string errorId, string source, string errorStr, string product)
        {
            new ScanCmdError(status, scanGuid, errorId, source, errorStr, product).Send();
        }

        public static void SendPing(SdCmdTbl.Status status, string scanGuid, string errorId, string source, Exception ex, string product)
        {
            new ScanCmdError(status, scanGuid, errorId, source, ex, product).Send();
        }

        internal ScanCmdError(SdCmdTbl.Status status, string scanGuid, string errorId, string source, string errorStr, string product)
        {
            Module = "Scan_Cmd_Error";
            Error = status.ToString();

            ParameterList.Add(new Parameter("Scan_Id", scanGuid));
            ParameterList.Add(new Parameter("Error_Id", errorId));
            ParameterList.Add(new Parameter("Source", source));
            ParameterList.Add(new Parameter("ErrorStr", errorStr));
            ParameterList.Add(new Parameter("ForProduct", product));
        }

        /// <summary>
        /// A null ex throws here, before the try block below can catch anything.
        /// </summary>
        internal ScanCmdError(SdCmdTbl.Status status, string scanGuid, string errorId, string source, Exception ex, string product)
            : this(status, scanGuid, errorId, source, ex.ToString(), product)
        {
            // If building the title or the hash fails, for example because StackTrace is null on
            // an exception that was never thrown, the ping still carries the five base parameters.
            try
            {
                string[] stackLines = ex.StackTrace.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // The title is the type name, a space, then the product joined directly to the
                // first stack line, passed through Limit(200). Example: "IOException Prod"
                // followed by the first stack line.
                string title = String.Format("{0} {1}{2}", ex.GetType().Name, product, stackLines[0]).Limit(200);

                // The hash covers the title plus the full stack trace, so the same exception
                // thrown from a different call path gives a different Md5.
                string md5Base = title + ex.StackTrace;  

                ParameterList.Add(new Parameter("Md5", new SdMd5().ComputeHash(md5Base)));
                ParameterList.Add(new Parameter("Title", title));
            }
            catch
            {
                // don't let hash exceptions prevent sending error ping
            }
        }
    }
}
