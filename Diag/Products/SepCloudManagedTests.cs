/*
 * Defines HTTP reachability checks against a configured URL, each turning the outcome into an
 * EpClientCloudManagedTest result. PerformTest is the shared flow: it sends the request, stores
 * the URL and body in a new Result, then calls the subclass's ParseResponse to set passed or
 * failed. Any exception goes to ParseException instead. Subclasses differ only in what response or
 * exception counts as a pass.
 */
using Newtonsoft.Json;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.HTTP;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Alvovio.Diag.Products
{
    public abstract class SepCloudManagedTests
    {
        public EPClientManager Manager { get; private set; }

        public EpClientCloudManagedTest Result { get; protected set; }
        protected Db DB { get; private set; }
        public string TestUrl { get; private set; }
        /// <summary>
        /// The body is read into Result before ParseResponse runs, so ParseResponse may use
        /// Result.Response. An exception thrown by ParseResponse itself is also routed to
        /// ParseException.
        /// </summary>
        public void PerformTest()
        {
            try
            {
                using (SdWebResponse response = SdWebRequest.GetResponse(TestUrl, null, true))
                {
                    Result = new EpClientCloudManagedTest
                    {
                        TestUrl = TestUrl,
                        Response = GetWebResponseAsString(response)
                    };

                    ParseResponse(response);
                }
            }
            catch (Exception ex)
            {
                ParseException(ex);
            }
        }

        public SepCloudManagedTests(string testUrl, Db db, EPClientManager manager)
        {
            TestUrl = testUrl;
            DB = db;
            Manager = manager;
        }

        /// <summary>
        /// By default, Result is replaced with a failed entry holding the exception message and
        /// stack trace. The exception is also reported to the database, with the concrete type name
        /// as its source.
        /// </summary>
        protected virtual void ParseException(Exception ex)
        {
            Result = new EpClientCloudManagedTest
            {
                TestUrl = TestUrl,
                Response = string.Format("{0} stack trace: {1}", ex.Message, ex.StackTrace),
                Result = EpClientCloudManagedTestTbl.ResultType.failed
            };
            ex.ReportTo(ReportException.To.Db, DB, string.Format("Source: {0}", GetType().Name));
        }

        /// <summary>
        /// Returns null when there is no response. The body is decoded as ASCII, so bytes outside
        /// that range become question marks.
        /// </summary>
        protected internal string GetWebResponseAsString(SdWebResponse response)
        {
            if (response == null)
                return null;

            using (Stream stream = response.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.ASCII))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        protected abstract void ParseResponse(SdWebResponse response);
    }

    public class SpocTest : SepCloudManagedTests
    {
        public SpocTest(string testUrl, Db db, EPClientManager manager) : base(testUrl, db, manager) { }

        protected override void ParseResponse(SdWebResponse response)
        {
            // Any 2xx status passes, e.g. 204; a 301 or 500 fails.
            int code = (int)response.StatusCode;
            if (code >= 200 && code < 300)
                Result.Result = EpClientCloudManagedTestTbl.ResultType.passed;
            else
                Result.Result = EpClientCloudManagedTestTbl.ResultType.failed;
        }
    }

    public class AmazonAwsS3Test : SepCloudManagedTests
    {
        public AmazonAwsS3Test(string testUrl, Db db, EPClientManager manager) : base(testUrl, db, manager) { }

        protected override void ParseResponse(SdWebResponse response)
        {
            //S3 request must return to Catch where it is handled by ParseException
        }

        /// <summary>
        /// An HTTP error that carries a response is judged by its status code. Every other
        /// exception, including a WebException without a response, takes the default failed path.
        /// </summary>
        protected override void ParseException(Exception ex)
        {
            WebException wEx;
            if ((wEx = ex as WebException) != null && wEx.Response != null)
            {
                CheckResponseCode(wEx.Response);
            }
            else
                base.ParseException(ex);
        }

        /// <summary>
        /// Any 4xx status passes, e.g. a 403; a 5xx fails. The body is not read, and Response is
        /// set to Ok in both cases.
        /// </summary>
        private void CheckResponseCode(WebResponse response)
        {
            //We consider s3 alive and reachable if we get back a 403 event response during the test.
            int code = (int)((HttpWebResponse)response).StatusCode;

            //s3 success response format is empty as a 403 is expected
            Result = new EpClientCloudManagedTest { TestUrl = TestUrl, Response = "Ok" };

            if (code >= 400 && code < 500)
                Result.Result = EpClientCloudManagedTestTbl.ResultType.passed;
            else
                Result.Result = EpClientCloudManagedTestTbl.ResultType.failed;
        }
    }

    public class R3SecurityCloudTest : SepCloudManagedTests
    {
        public R3SecurityCloudTest(string testUrl, Db db, EPClientManager manager) : base(testUrl, db, manager) { }

        protected override void ParseResponse(SdWebResponse response)
        {
            // An empty body fails without any attempt to parse it.
            if (string.IsNullOrEmpty(Result.Response))
            {
                Result.Result = EpClientCloudManagedTestTbl.ResultType.failed;
                return;
            }

            R3SecurityCloudResponse responseObj = JsonConvert.DeserializeObject<R3SecurityCloudResponse>(Result.Response);
            // Status 0 passes before Message is read, and the message match ignores case. A
            // non-zero status with a missing message throws here, and PerformTest's catch turns
            // that into a failed result through ParseException.
            if (responseObj.Status == 0 || responseObj.Message.Equals("Overall health is healthy", StringComparison.InvariantCultureIgnoreCase))
                Result.Result = EpClientCloudManagedTestTbl.ResultType.passed;
            else
                Result.Result = EpClientCloudManagedTestTbl.ResultType.failed;
        }
    }

    /// <summary>
    /// This class is used to deserialize responses from the R3 Security cloud test
    /// </summary>
    public class R3SecurityCloudResponse
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
