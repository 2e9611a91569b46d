/*
 * Declares property-only contracts for reporting records: an error with platform, version and
 * system details, FTP upload failures and successes, knowledge-base clicks, monitoring errors,
 * product status, and a list wrapper for batched json pings. Several extend shared reporting
 * interfaces, and every member here is a settable property.
 */
using System.Collections;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Reporting
{
    public interface IErrorSfdcPlatform
    {
        string Message { get; set; }
        string Platform { get; set; }
        string Version { get; set; }
        SdSystemReporting SdSystem { get; set; }
    }

    public interface IFtpUploadFailed : IUploadFailed
    {
        string FtpStatusCode { get; set; }
        /// <summary>
        /// The FTP status code is carried in two forms, as a string and as an int, and implementers
        /// set both.
        /// </summary>
        int FtpStatusCodeI { get; set; }
    }

    public interface IFtpUploadOk
    {
        List<ProductShortName> Products { get; set; }
        UploadStatus UploadStatus { get; set; }
        long Filesize { get; set; }
    }

    public interface IKbClick : IProductReporting
    {
        KbClickType KbClickType { get; set; }
        string Url { get; set; }
        string Operation { get; set; }
        string UiLanguage { get; set; }
    }

    public interface IMonitorOnError : IReportOnError
    {
    }

    public interface IProductStatus : IProductReporting
    {
    }

    /// <summary>
    /// A list of ping records sent together as one json ping.
    /// </summary>
    public interface IJsonList<T> : IEnumerable
    {
        /// <summary>
        /// Implementers expose the records both through this settable list and through the
        /// non-generic IEnumerable.
        /// </summary>
        List<T> List { get; set; }
    }
}
