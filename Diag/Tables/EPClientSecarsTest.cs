/*
 * Maps one secars request result to a row: the server address and port, the response text and the
 * result kind. Neither constructor sets RowId.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The outcome of one secars request to a management server.
    /// </summary>
    public class EPClientSecarsTest : TableRow<EPClientSecarsTest, EPClientSecarsTestTbl>
    {
        [FieldProperty(typeof(EPClientSecarsTestTbl), EPClientSecarsTestTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(EPClientSecarsTestTbl), EPClientSecarsTestTbl.Fields.Address_LTH)]
        public string Address { get; set; }

        [FieldProperty(typeof(EPClientSecarsTestTbl), EPClientSecarsTestTbl.Fields.Port_LTH)]
        public int Port { get; set; }

        [FieldProperty(typeof(EPClientSecarsTestTbl), EPClientSecarsTestTbl.Fields.Response_LTH)]
        public string Response { get; set; }

        /// <summary>
        /// Result is bound to two columns, ResultI and Result_LTHD, so one property value fills
        /// both.
        /// </summary>
        [FieldProperty(typeof(EPClientSecarsTestTbl), EPClientSecarsTestTbl.Fields.ResultI, EPClientSecarsTestTbl.Fields.Result_LTHD)]
        public EPClientSecarsTestTbl.ResultType Result { get; set; }

        /// <summary>
        /// Leaves every property at its default, for building a row before its values are assigned.
        /// </summary>
        public EPClientSecarsTest()
        {
        }

        /// <summary>
        /// Sets every mapped value except RowId.
        /// </summary>
        public EPClientSecarsTest(string address, int port, string response, EPClientSecarsTestTbl.ResultType result)
        {
            Address = address;
            Port = port;
            Response = response;
            Result = result;
        }
    }
}
