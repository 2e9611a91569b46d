/*
 * Holds one test result: the URL tested, the response text and an outcome. The three-argument
 * constructor fills these and leaves RowId at 0. Result is bound to both the integer and the
 * string result columns of EpClientCloudManagedTestTbl.
 */
using System.Data.Sql;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EpClientCloudManagedTest : TableRow<EpClientCloudManagedTest, EpClientCloudManagedTestTbl>
    {
        /// <summary>
        /// Leaves every property at its default: null strings, RowId 0 and Result Ok.
        /// </summary>
        public EpClientCloudManagedTest()
        {
        }

        [FieldProperty(typeof(EpClientCloudManagedTestTbl), EpClientCloudManagedTestTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(EpClientCloudManagedTestTbl), EpClientCloudManagedTestTbl.Fields.TestUrl)]
        public string TestUrl { get; set; }

        [FieldProperty(typeof(EpClientCloudManagedTestTbl), EpClientCloudManagedTestTbl.Fields.Response_LTH)]
        public string Response { get; set; }

        [FieldProperty(typeof(EpClientCloudManagedTestTbl), EpClientCloudManagedTestTbl.Fields.ResultI_LTH, EpClientCloudManagedTestTbl.Fields.Result_LTH)]
        public EpClientCloudManagedTestTbl.ResultType Result { get; set; }

        public EpClientCloudManagedTest(string testurl, string response, EpClientCloudManagedTestTbl.ResultType result)
        {
            this.TestUrl = testurl;
            this.Response = response;
            this.Result = result;
        }
    }
}
