/*
 * Supplies the status-text tables that DeleteContainer.StatusText reads for a folder deletion, and
 * makes every DeleteFolder require confirmation. StatusText first looks up RunStatus in
 * KnownStatus, which covers None, Running and Ok. Any other RunStatus uses UnknownStatus, whose
 * keys all name the failed case. Within the chosen table, the entry for Type is returned as-is;
 * the formatted DeleteContainerUnknownStatus_LT text is used only when no entry for Type exists.
 */
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using Alvovio.Help;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// This class extends the DeleteContainer.
    /// </summary>
    public partial class DeleteFolder : DeleteContainer
    {
        /// <summary>
        /// This method define the known status for this task.
        /// </summary>
        protected override Dictionary<Tables.SdCmdTbl.Status, Dictionary<DeleteType, string>> KnownStatus
        {
            // A new nested dictionary is built on every read, so StatusText allocates it each time
            // it is evaluated. Each of the three statuses lists all five DeleteType values. For
            // example, RunStatus Running with Type ContentsOnly returns
            // DeleteFolderRunningContentsOnly_LT. Removing an entry here makes that combination
            // fall back to the formatted unknown-status text rather than to UnknownStatus.
            get
            {
                return new Dictionary<Tables.SdCmdTbl.Status, Dictionary<DeleteType, string>>() 
                {
                    {Tables.SdCmdTbl.Status.None, new Dictionary<DeleteType, string>()
                    {
                        {DeleteType.Container, "DeleteFolderHasNotRunContainer_LT"},
                        {DeleteType.ContentsAndSubItems, "DeleteFolderHasNotRunContentsAndSubItems_LT"},
                        {DeleteType.ContentsOnly, "DeleteFolderHasNotRunContentsOnly_LT"},
                        {DeleteType.SubItemsOnly, "DeleteFolderHasNotRunSubItemsOnly_LT"},
                        {DeleteType.SpecificContents, "DeleteFolderHasNotRunSpecificContents_LT"}
                    }},
                    {Tables.SdCmdTbl.Status.Running, new Dictionary<DeleteType, string>()
                    {
                        {DeleteType.Container, "DeleteFolderRunningContainer_LT"},
                        {DeleteType.ContentsAndSubItems, "DeleteFolderRunningContentsAndSubItems_LT"},
                        {DeleteType.ContentsOnly, "DeleteFolderRunningContentsOnly_LT"},
                        {DeleteType.SubItemsOnly, "DeleteFolderRunningSubItemsOnly_LT"},
                        {DeleteType.SpecificContents, "DeleteFolderRunningSpecificContents_LT"}
                    }},
                    {Tables.SdCmdTbl.Status.Ok, new Dictionary<DeleteType, string>()
                    {
                        {DeleteType.Container, "DeleteFolderRanOkContainer_LT"},
                        {DeleteType.ContentsAndSubItems, "DeleteFolderRanOkContentsAndSubItems_LT"},
                        {DeleteType.ContentsOnly, "DeleteFolderRanOkContentsOnly_LT"},
                        {DeleteType.SubItemsOnly, "DeleteFolderRanOkSubItemsOnly_LT"},
                        {DeleteType.SpecificContents, "DeleteFolderRanOkSpecificContents_LT"}
                    }}
                };
            }
        }

        /// <summary>
        /// This method defines the unknown status for this task.
        /// </summary>
        protected override Dictionary<DeleteType, string> UnknownStatus
        {
            // Used for every RunStatus missing from KnownStatus. Like KnownStatus, it is rebuilt
            // on each read and has an entry for all five DeleteType values. For example, a Failed
            // run with Type Container returns DeleteFolderFailedContainer_LT.
            get
            {
                return new Dictionary<DeleteType, string>()
                {
                    {DeleteType.Container, "DeleteFolderFailedContainer_LT"},
                    {DeleteType.ContentsAndSubItems, "DeleteFolderFailedContentsAndSubItems_LT"},
                    {DeleteType.ContentsOnly, "DeleteFolderFailedContentsOnly_LT"},
                    {DeleteType.SubItemsOnly, "DeleteFolderFailedSubItemsOnly_LT"},
                    {DeleteType.SpecificContents, "DeleteFolderFailedSpecificContents_LT"}
                };
            }
        }

        /// <summary>
        /// The ConfirmationRequired property tells the user if confirmation is required when the task ends.
        /// </summary>
        public override bool ConfirmationRequired
        { get { return true; } }
        #region Constructor
        /// <summary>
        /// Initializes a new instance with an overridden DebugActionRebootType.
        /// </summary>
        /// <param name="rebootType">This parameter determines the DebugActionRebootType.</param>
        public DeleteFolder(DebugActionRebootType rebootType)
            : base(rebootType)
        {
        }
        #endregion
    }
}
