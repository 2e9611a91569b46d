namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Outcome of an upload of the report file.
    /// </summary>
    public enum UploadStatus
    {
        Success,
        FailedUpload,
        UserCanceledUpload,
    }
}
