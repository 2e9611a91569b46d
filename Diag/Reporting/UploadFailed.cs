namespace Alvovio.Diag.Reporting
{
    // Internal class that provides common data for all uploader failures
    public class UploadFailed : IUploadFailed
    {
        /// <summary>
        /// Ftp is the only upload type.
        /// </summary>
        public enum UploadType
        {
            Ftp
        }

        public string Failure { get; set; }
        public string StatusCode { get; set; }

        /// <summary>
        /// The numeric form of StatusCode.
        /// </summary>
        public int StatusCodeI { get; set; }
        public UploadType Type { get; set; }
    }
}
