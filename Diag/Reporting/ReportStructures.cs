/*
 * Report data shapes. AutofixResult records the outcome of a fix through setters that return the
 * same instance, and UiAction3 describes one UI action, its ReportColumn attributes giving each
 * property's column name, size and default in the uiaction table. UiActionCopy and UiActionRemove
 * are factories that build UiActionProducts2 entries for copy and remove activities, putting the
 * kind's name in Data and the item count in Data2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;


namespace Alvovio.Diag.Reporting
{
    public class AutofixResult
    {
        /// <summary>
        /// Only the first four are set by the helper methods below; the other names exist for
        /// results callers assign directly.
        /// </summary>
        public enum Type { Succeeded, Error, Canceled, SafeMode,
            // Results the fixes report under their own names (stored as written).
            Success, Failure, Fail, FAIL, FAILURE, SUCCESS, Cancel, Cancelled, Denied, MIXED, Nok_KB, Ok, RequiresUserIntervention, Stopped }

        [ReportColumn("result", Type = ReportColumn.DataType.String, Size = 20, Default = ReportColumn.DefaultType.Null, Comment = "The result of the autofix.  Can be Succeeded, Error, Canceled, SafeMode.")]
        public Type Result { get; set; }

        [ReportColumn("is_reboot_required", Default = ReportColumn.DefaultType.Null, Comment = "true if reboot is required, otherwise false.")]
        public bool IsRebootRequired { get; set; }

        [ReportColumn("is_rerun", Default = ReportColumn.DefaultType.Null, Comment = "if is_reboot_required is true, then indicates if SymDiag was rerun after the reboot.")]
        public bool IsReRun { get; set; }

        /// <summary>
        /// Only MessageId is mapped to the message column; ErrorMessage carries no column
        /// attribute.
        /// </summary>
        [ReportColumn("message", Size = 200, Default = ReportColumn.DefaultType.Null, Comment = "This combines the fields Message, Messageid, and Error")]
        public string MessageId { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Each setter returns this, so calls chain: new AutofixResult().SucceededReboot(true)
        /// leaves Succeeded, reboot required, rerun true and the default success message id.
        /// </summary>
        public AutofixResult Succeeded(string messageId = "AgentTool_User_Success_LT") { Result = Type.Succeeded; MessageId = messageId; return this; }
        public AutofixResult SucceededReboot(bool isReRun, string messageId = "AgentTool_User_Success_LT") { Succeeded(messageId); IsRebootRequired = true; IsReRun = isReRun; return this; }
        public AutofixResult Error(string messageId = "AgentTool_User_Error_LT") { Result = Type.Error; MessageId = messageId; return this; }
        public AutofixResult Canceled(string messageId = "AgentTool_User_Cancelled_LT") { Result = Type.Canceled; MessageId = messageId; return this; }
        /// <summary>
        /// Unlike the other setters, SafeMode leaves MessageId as it was.
        /// </summary>
        public AutofixResult SafeMode(bool isReRun) { Result = Type.SafeMode; IsRebootRequired = true; IsReRun = isReRun; return this; }

        /// <summary>
        /// Fields are joined with no separator and ErrorMessage is left out: Succeeded, True, False
        /// and AgentTool_User_Success_LT give SucceededTrueFalseAgentTool_User_Success_LT.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Result);
            sb.Append(IsRebootRequired);
            sb.Append(IsReRun);
            sb.Append(MessageId);
            return sb.ToString();
        }
    }

    /// <summary>
    /// The options are combined with a bitwise OR, so PingColumns and InheritProperties both apply
    /// to this table.
    /// </summary>
    [ReportTable("uiaction", IsForLuna = true, Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties)]
    public class UiAction3 : ProductShortName
    {
        public override int CurrentJsonVersion { get { return 0; } }

        public enum ActivityGroupType { None, SelsarexTool, Sfdc, ProactiveService }

        [ReportColumn("activity", Size = 200, Default = ReportColumn.DefaultType.Null)]
        public string Activity { get; set; }

        [ReportColumn("activity_group", Type = ReportColumn.DataType.String, Size = 40, Default = ReportColumn.DefaultType.Null)]
        public ActivityGroupType? ActivityGroup { get; set; }

        [ReportColumn("category", Type = ReportColumn.DataType.String, Size = 40, Default = ReportColumn.DefaultType.Null)]
        public CategoryType? Category { get; set; }

        [ReportColumn("data1", Size = 400, Default = ReportColumn.DefaultType.Null)]
        public string Data1 { get; set; }

        [ReportColumn("data2", Size = 400, Default = ReportColumn.DefaultType.Null)]
        public string Data2 { get; set; }

        /// <summary>
        /// Products has no column attribute, unlike the scalar properties around it.
        /// </summary>
        public List<ProductShortName> Products { get; set; }

        [ReportColumn("secs", Default = ReportColumn.DefaultType.Null)]
        public long? Secs { get; set; }

        [ReportColumn("uimode", Type = ReportColumn.DataType.String, Size = 10, Default = ReportColumn.DefaultType.Null)]
        public UiModeType Mode { get; set; }
    }

    /// <summary>
    /// Adds a duration in seconds and a product count to UiAction.
    /// </summary>
    public class UiActionTimed : UiAction
    {
        public int Seconds { get; set; }

        public int ProductCnt { get; set; }
    }

    public class UiActionProductsTimed : UiActionTimed
    {
         public List<ProductShortNameTimed> Products { get; set; }
    }

    public class UiActionCopy
    {
        public enum CopyType { Lpa, Spe, ThreatScan, CopyOriginalPath, SmrItems, Remove }
        /// <summary>
        /// Fills the copy activity: Create(CopyType.Spe, 3) gives Data "Spe" and Data2 "3", with
        /// the ProactiveServices category.
        /// </summary>
        public static UiActionProducts2 Create(CopyType type, int count)
        {
            return new UiActionProducts2
            {
                Activity = UiActivityType.Copy,
                Category = CategoryType.ProactiveServices,
                Data = type.ToString(),
                Data2 = count.ToString()
            };
        }
    }

    public class UiActionRemove
    {
        public enum Type { ThreatScan }
        /// <summary>
        /// Same shape as UiActionCopy.Create, with the Remove activity.
        /// </summary>
        public static UiActionProducts2 Create(Type type, int count)
        {
            return new UiActionProducts2
            {
                Activity = UiActivityType.Remove,
                Category = CategoryType.ProactiveServices,
                Data = type.ToString(),
                Data2 = count.ToString()
            };
        }
    }
}
