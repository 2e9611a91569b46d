using System.Dynamic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework;
using System.Windows.Forms;
using Alvovio.Diag.Database.ProdScan;
using Newtonsoft.Json.Linq;

namespace Alvovio.Diag.Tables
{
    public interface ICopyableReportTest
    {
        string GetTestText(int indent, DbLang local,
            DbLang sdb);
    }

    /// <summary>
    /// Write returns a long, presumably the new row id; callers that store RptInfoRowId rely on
    /// that number.
    /// </summary>
    public interface ISdRpt
    {
        CategoryType Category { get; set; }
        long RptInfoRowId { get; set; }
        string ShortName { get; set; }
        string ForProduct { get; set; }
        SdRptTbl.StatusType Status { get; set; }
        string Title { get; set; }
        ObjectName Source { get; set; }
        long Write(Db db);
    }

    /// <summary>
    /// Order sets the underlying values 0 to 2; inserting a member shifts any stored or serialized
    /// numbers.
    /// </summary>
    public enum CtuStartupItemStatus
    {
        Deleted,
        Disabled,
        Enabled
    }

    public enum CtuStartupItemType
    {
        Registry,
        FileSystemCommon, // file system startup items for all users
        FileSystemUser, // file system startup items for current user
        ScheduledTask,
        Service
    }

    public enum SelsarexDeletionStatus
    {
        Deleted,
        DeletionOnReboot,
        Failed
    }

    public enum TaskStatus
    {
        Cancelled,
        Failed,
        Succeeded
    }


    public enum SelsarexItemType
    {
        Directory,
        File,
        RegistryKey
    }

    /// <summary>
    /// Members carry implicit values 0 to 7, so new states belong at the end to keep persisted
    /// numbers stable.
    /// </summary>
    public enum LicStatus
    {
        NotLicensed,
        LicenseValid,
        LicenseAboutToExpire,
        Grace,
        LicenseExpired,
        Unknown,
        FutureStartDate,
        SomeAboutToExpire
    }

    /// <summary>
    /// Values are explicit, so reordering members does not change what gets stored.
    /// </summary>
    public enum CtuCleanupResult
    {
        Error = 0,
        Success = 1,
        Warning = 2,
    }
}
