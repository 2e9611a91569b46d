namespace Alvovio.Diag.SaaUpload
{
    /// <summary>
    /// A case that has a folder on the file-transfer (MFT) server.
    /// </summary>
    public class CaseNumberInfo
    {
        public enum SourceType { Ftp, Sfdc }

        public SourceType Source { get; set; }
        public string CaseNumber { get; set; }

        public CaseNumberInfo() { }

        public CaseNumberInfo(SourceType source, string caseNumber)
        {
            Source = source;
            CaseNumber = caseNumber;
        }
    }
}
