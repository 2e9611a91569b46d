/*
 * Reports an SfdcResultType outcome with the Sfdc product name and version, at JSON version 0.
 */
namespace Alvovio.Diag.Reporting
{
    public class SfdcResult : JsonPingVersion, ISfdcResult
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        public SfdcResultType Result { get; set; }
        public string SfdcProduct { get; set; }
        public string SfdcProductVer { get; set; }
    }
}
