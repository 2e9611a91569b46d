/*
 * Holds a result code, text and test id; Execute does nothing here and is virtual so subclasses
 * can act on a table.
 */
using System.Data;

namespace Alvovio.Diag.Framework
{
    public class SdLogCondition
    {
        public int ResultCode { get; set; }
        public string ResultText { get; set; }
        public string TestID { get; set; }

        public SdLogCondition()
        {
            this.ResultCode = (int)SdResultEnum.Log;
            this.ResultText = "";
        }
        public virtual void Execute(DataTable dt)
        {
        }
    }
}
