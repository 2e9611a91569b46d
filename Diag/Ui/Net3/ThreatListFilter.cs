using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Which potential risks the threat lists show: by recommendation (bad, investigate, good
    /// signed, good unsigned) and by the advanced criteria of the filter dialog (score range,
    /// minimum size, changed within days, name and path text).
    /// </summary>
    public class ThreatListFilter
    {
        public bool ShowBadItems { get; set; }
        public bool ShowInvestigateItems { get; set; }
        public bool ShowGoodSignedItems { get; set; }
        public bool ShowGoodUnsignedItems { get; set; }

        public int? MinScore { get; set; }
        public int? MaxScore { get; set; }
        public ulong? MinSize { get; set; }
        public uint? Days { get; set; }
        public string ItemName { get; set; }
        public string ItemPath { get; set; }

        public ThreatListFilter()
        {
            SetDefault();
        }

        /// <summary>Bad and investigate items, no advanced criteria.</summary>
        public void SetDefault()
        {
            ShowBadItems = ShowInvestigateItems = true;
            ShowGoodSignedItems = ShowGoodUnsignedItems = false;
            ClearAdvanced();
        }

        public void ClearAdvanced()
        {
            MinScore = MaxScore = null;
            MinSize = null;
            Days = null;
            ItemName = ItemPath = null;
        }

        public bool IsAdvancedEnabled()
        {
            return MinScore.HasValue || MaxScore.HasValue || MinSize.HasValue || Days.HasValue
                || !string.IsNullOrEmpty(ItemName) || !string.IsNullOrEmpty(ItemPath);
        }

        /// <summary>
        /// True when the item is to be listed. inGraph: its score is inside the score range.
        /// inFilter: it meets every advanced criterion (so it counts in the recommendation totals),
        /// whatever its recommendation.
        /// </summary>
        public bool Matches(CombinedSmrItem item, out bool inGraph, out bool inFilter)
        {
            inGraph = (!MinScore.HasValue || item.Score >= MinScore.Value) && (!MaxScore.HasValue || item.Score <= MaxScore.Value);
            inFilter = inGraph && MatchesAdvanced(item);
            return inFilter && IsShown(item.Status);
        }

        bool IsShown(SmrLpFileTbl.StatusType status)
        {
            if (status == SmrLpFileTbl.StatusType.GoodUnSigned)
                return ShowGoodUnsignedItems;
            switch (status.ToRptStatus())
            {
                case SdRptTbl.StatusType.Error: return ShowBadItems;
                case SdRptTbl.StatusType.Ok: return ShowGoodSignedItems;
                default: return ShowInvestigateItems;
            }
        }

        bool MatchesAdvanced(CombinedSmrItem item)
        {
            if (!string.IsNullOrEmpty(ItemName) && (item.Name ?? "").IndexOf(ItemName, StringComparison.InvariantCultureIgnoreCase) < 0)
                return false;
            if (!string.IsNullOrEmpty(ItemPath) && (item.FilePath ?? "").IndexOf(ItemPath, StringComparison.InvariantCultureIgnoreCase) < 0)
                return false;
            if (MinSize.HasValue || Days.HasValue)
            {
                // Size and age are known for files only; items that are not files do not match.
                var file = item.FileId != 0 ? item.FileInfo : null;
                if (file == null)
                    return false;
                if (MinSize.HasValue && file.Size < MinSize.Value)
                    return false;
                if (Days.HasValue && file.TimeModified < DateTime.Now.AddDays(-(double)Days.Value))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The advanced filter dialog: shows the filter's criteria in the dialog's boxes and writes
    /// the ones checked back with SaveFilter.
    /// </summary>
    public class ThreatItemFilterDlgVM : WindowViewModel<ThreatItemFilterDlg>
    {
        readonly List<CombinedSmrItem> _Items;

        public ThreatItemFilterDlgVM(List<CombinedSmrItem> items, ThreatListFilter filter)
        {
            _Items = items;
            var v = View;
            v.chkScore.IsChecked = filter.MinScore.HasValue;
            v.txtMinScore.Text = filter.MinScore.HasValue ? filter.MinScore.ToString() : "";
            v.chkSize.IsChecked = filter.MinSize.HasValue;
            v.txtMinSize.Text = filter.MinSize.HasValue ? filter.MinSize.ToString() : "";
            v.chkDays.IsChecked = filter.Days.HasValue;
            v.txtDays.Text = filter.Days.HasValue ? filter.Days.ToString() : "";
            v.chkItemName.IsChecked = !string.IsNullOrEmpty(filter.ItemName);
            v.txtItemName.Text = filter.ItemName ?? "";
            v.chkItemPath.IsChecked = !string.IsNullOrEmpty(filter.ItemPath);
            v.txtItemPath.Text = filter.ItemPath ?? "";
        }

        /// <summary>
        /// The score box is the lowest score shown; a checked box with no valid number sets
        /// nothing.
        /// </summary>
        public void SaveFilter(ThreatListFilter filter)
        {
            var v = View;
            int score; ulong size; uint days;
            filter.MinScore = v.chkScore.IsChecked == true && int.TryParse(v.txtMinScore.Text, out score) ? score : (int?)null;
            filter.MinSize = v.chkSize.IsChecked == true && ulong.TryParse(v.txtMinSize.Text, out size) ? size : (ulong?)null;
            filter.Days = v.chkDays.IsChecked == true && uint.TryParse(v.txtDays.Text, out days) ? days : (uint?)null;
            filter.ItemName = v.chkItemName.IsChecked == true ? v.txtItemName.Text : null;
            filter.ItemPath = v.chkItemPath.IsChecked == true ? v.txtItemPath.Text : null;
        }
    }

    /// <summary>
    /// Removes the selected potential risks through the SMR engine of this session's threat scan:
    /// saves them to an undo file in the history folder (for a later restore), marks them for
    /// remediation and hands them to the engine.
    /// </summary>
    public class ThreatListRemoveHandler
    {
        readonly IEnumerable<CombinedSmrItem> _Items;

        public ThreatListRemoveHandler(IEnumerable<CombinedSmrItem> items)
        {
            _Items = items;
        }

        /// <param name="removed">true when at least one program was handed to the engine (a reboot finishes the removal)</param>
        public void Run(out bool removed)
        {
            removed = false;
            var programs = new SmrProgramList();
            foreach (var item in _Items)
            {
                if (item.IsSelected && item.SmrProgram != null
                    && item.SmrProgram.Disposition != ProgramDisposition.UnableToRepair
                    && item.SmrProgram.Disposition != ProgramDisposition.Whitelisted)
                    programs.Add(item.SmrProgram);
            }
            if (programs.Count == 0)
            {
                LtMessageBox.Show("NoItemsSelected_LT");
                return;
            }

            var smr = ThreatScan.Current.Smr;
            try
            {
                programs.ForEach(p => p.Action = SmrAction.Save);
                string historyDir = GlobalSmr.GetSpeHistoryFolder();
                if (Alvovio.Diag.Framework.Win.SdPath.CreateDirPath(historyDir))
                    smr.SaveUndoInfo(programs, Path.Combine(historyDir, string.Format("remediate_{0:yyyy_MM_dd_HH_mm}_r{1}.dat", DateTime.Now, programs.Count)));

                programs.ForEach(p => p.Action = SmrAction.Remediate);
                ThreatScan.Current.OperationErrors.Clear();
                smr.RemovePrograms(programs);
                removed = true;
            }
            catch (Exception ex)
            {
                LtMessageBox.Show(ex.Message);
            }
        }
    }
}
