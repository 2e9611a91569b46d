namespace Alvovio.Diag.Reporting
{
    // Used when there is an error calling getKBUrl
    public class KbClickError : IKbClickError
    {
        /// <summary>
        /// Has no ping version and no table mapping.
        /// </summary>
        public string Error { get; set; }
        public string Url { get; set; }
        public string Operation { get; set; }
        public string ProductShortName { get; set; }
    }
}
