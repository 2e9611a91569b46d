using System;

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// Describes a failed upload: failure text, status code as text and as an integer, and upload
    /// kind.
    /// </summary>
    public interface IUploadFailed
    {
        string Failure { get; set; }
        string StatusCode { get; set; }
        int StatusCodeI { get; set; }
        UploadFailed.UploadType Type { get; set; }
    }
}
