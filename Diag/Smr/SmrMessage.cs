using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// One progress message of the scan engine, kept for the registry collection and saved to the
    /// report's command log.
    /// </summary>
    public class SmrMessage
    {
        public int SmrStatusCode { get; private set; }
        public string Message { get; private set; }
        public string Param { get; private set; }
        public int Result { get; private set; }

        public SmrMessage(SmrStatusCode status, string message, string param, int result)
        {
            SmrStatusCode = (int)status;
            Message = message;
            Param = param;
            Result = result;
        }

        public void Write(Db db)
        {
            new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Info,
                "Threat scan: " + (SmrStatusCode)SmrStatusCode + " " + Message + (string.IsNullOrEmpty(Param) ? "" : " " + Param) + (Result != 0 ? " (" + Result + ")" : "")).Write(db);
        }
    }
}
