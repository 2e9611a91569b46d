namespace Alvovio.Diag.Reporting
{
    // This class encapsulates failures uploading data via ftp
    public class FtpUploadFailed : UploadFailed, IFtpUploadFailed
    {
        /// <summary>
        /// Type is set to Ftp when the object is built.
        /// </summary>
        public FtpUploadFailed()
        {
            Type = UploadType.Ftp;
        }

        public string FtpStatusCode { get; set; }
        /// <summary>
        /// The numeric form of FtpStatusCode.
        /// </summary>
        public int FtpStatusCodeI { get; set; }
    }
}
