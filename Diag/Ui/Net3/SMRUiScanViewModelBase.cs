using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// View model of the SMR list page when it shows a saved report (load points or SPE programs)
    /// rather than a live scan: the list comes from the report database through CreateDisplayList.
    /// </summary>
    [Localize]
    public abstract class SMRUiScanViewModelBase : UserControlViewModel<SMRUiScan>
    {
        protected abstract List<SmrItem> CreateDisplayList(bool isLoadedEvent);

        protected SmrItemFilters SmrItemFilters { get; private set; }

        public virtual bool IsVisibleCopyButton { get { return false; } }
        public virtual bool IsVisibleRemoveButton { get { return false; } }
        public bool IsCheckboxDisplayed { get { return IsVisibleCopyButton; } }

        [Localize]
        public ObservableCollection<SmrItem> SmrItemList { get; private set; }

        public bool AreAnyItemsChecked
        {
            get
            {
                foreach (SmrItem item in SmrItemList)
                    if (item.IsSelected)
                        return true;
                return false;
            }
        }

        protected SMRUiScanViewModelBase(SMRUiScan view) : base(view)
        {
            SmrItemFilters = new SmrItemFilters();
            SmrItemList = new ObservableCollection<SmrItem>();
        }

        /// <summary>Shows the list; a list built before is reused.</summary>
        public void Display()
        {
            DisplayList(true);
        }

        void DisplayList(bool isLoadedEvent)
        {
            SmrItemList = new ObservableCollection<SmrItem>(CreateDisplayList(isLoadedEvent));
            UpdateIsoText();
            OnPropertyChanged("SmrItemList");
            SmrItemCheck();
        }

        /// <summary>The definitions the report's scan used, as saved with the report.</summary>
        public void DefinitionClick()
        {
            new SmrDefsDialog(new SpeStatus().DefStatus).ShowDialog();
        }

        public void FilterClick()
        {
            if (new SMRUiFilterViewModel(SmrItemFilters, this is LpReportUiScanViewModel).ShowDialog() == true)
                DisplayList(false);
        }

        public void AllRiskCheckClicked(bool isChecked)
        {
            foreach (SmrItem item in SmrItemList)
                item.IsSelected = isChecked;
            SmrItemCheck();
        }

        public void SmrItemCheck()
        {
            OnPropertyChanged("AreAnyItemsChecked");
        }

        /// <summary>Copies the checked files to a folder the user picks.</summary>
        public void ButtonCopy()
        {
            string targetFolder = SdFolderBrowserDialog.ShowDialog(LtStringEx.Translate("SelectFolder_LT", null, null), null);
            if (!string.IsNullOrEmpty(targetFolder) && Alvovio.Diag.Framework.Win.SdPath.CreateDirPath(targetFolder))
                new CopyResultVM(new CopyFiles().CopyItems(targetFolder, SmrItemList, Alvovio.Diag.Reporting.UiActionCopy.CopyType.SmrItems)).ShowDialog();
        }
    }

    /// <summary>
    /// The SPE programs of a saved report (SmrFileTbl), as the SMR list page shows them.
    /// </summary>
    public class SpeReportUiScanViewModel : SMRUiScanViewModelBase
    {
        List<SmrItem> _SmrItemList;

        public SpeReportUiScanViewModel(SMRUiScan view) : base(view)
        {
        }

        protected override List<SmrItem> CreateDisplayList(bool isLoadedEvent)
        {
            if (isLoadedEvent && _SmrItemList != null)
                return _SmrItemList;

            _SmrItemList = new List<SmrItem>();
            SmrItemFilters.ResetFilterCounts();
            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (SmrFile file in SmrFile.LookupList(db))
                {
                    SmrItemFilters.AddFilterCounts(file.SmrType, file.Status);
                    _SmrItemList.Add(new SpeDbSmrItem(file));
                }
            }
            return _SmrItemList;
        }
    }
}
