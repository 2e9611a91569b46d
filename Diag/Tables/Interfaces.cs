/*
 * Declares the contracts and status codes shared by the diagnostic tables: a report-row interface
 * with a Write step against a Db, a text-rendering interface, and enums for startup items,
 * deletion, tasks, licensing and cleanup.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Alvovio.Diag.Framework;
using System.Windows.Forms;
using static Alvovio.Diag.Database.ProdScan;
using Newtonsoft.Json.Linq;

namespace Alvovio.Diag.Tables
{
    public interface ICopyableReportTest
    {
        string GetTestText(int indent, DbLang local,
            DbLang sdb);
    }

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

    public enum CtuStartupItemStatus
    {
        Deleted,
        Disabled,
        Enabled
    }

    /// <summary>
    /// Alias names reuse existing numbers, so AutoStartKey and Registry are both 0 and
    /// Enum.ToString on a shared value may print either name.
    /// </summary>
    public enum CtuStartupItemType
    {
        Registry,
        FileSystemCommon, // file system startup items for all users
        FileSystemUser, // file system startup items for current user
        ScheduledTask,
        Service,
        // Other names callers use.
        AutoStartKey = Registry, Startup = FileSystemCommon, StartupFolder = FileSystemUser, SchedTask = ScheduledTask, Scheduled_Task = ScheduledTask,
    }

    /// <summary>
    /// Values follow declaration order, so Unknown is 3 and reordering members changes stored
    /// numbers.
    /// </summary>
    public enum SelsarexDeletionStatus
    {
        Deleted,
        DeletionOnReboot,
        Failed,
        // Other names callers use.
        Unknown,
    }

    public enum TaskStatus
    {
        Cancelled,
        Failed,
        Succeeded,
        // Other names callers use.
        Completed = Succeeded, Success = Succeeded, Error = Failed, Failure = Failed,
        /// <summary>
        /// Incomplete is pinned to 3 because an implicit value after Failure (1) would be 2 and
        /// collide with Succeeded; Warning follows as 4.
        /// </summary>
        Incomplete = Succeeded + 1, Warning,
    }


    public enum SelsarexItemType
    {
        Directory,
        File,
        RegistryKey
    }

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
    /// These explicit numbers differ from TaskStatus, where Failed is 1 and Succeeded is 2, so the
    /// two enums must not be cast into each other.
    /// </summary>
    public enum CtuCleanupResult
    {
        Error = 0,
        Success = 1,
        Warning = 2,
    }
}
