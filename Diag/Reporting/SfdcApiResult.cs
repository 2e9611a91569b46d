/*
 * Reports one Sfdc API call: its result, exception text, name, record count, seconds taken and
 * service, at JSON version 0.
 */
namespace Alvovio.Diag.Reporting
{
    public class SfdcApiResult : JsonPingVersion, ISfdcApiResult
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        public string ApiResult { get; set; }
        public string Exception { get; set; }
        public string Name { get; set; }
        public int Records { get; set; }
        public int Secs { get; set; }
        public string Service { get; set; }
    }
}
