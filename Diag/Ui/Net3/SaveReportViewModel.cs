/*
 * Backs the save-report form. Construction builds the customer-information fields in display
 * order, fills them from the stored customer record, and sets the default folder and file name.
 * ButtonSaveClicked first requires that non-self-help scans have run, or that the user chose to
 * save anyway. It stores a changed folder as the new default, then shows a SavingViewModel dialog
 * that copies the temp database file to the destination along with the entered customer info. The
 * upload button label depends on the EnableSfdc setting and is re-raised on any UiProperties
 * change.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Smr;

using Alvovio.Diag.Tables;

using SymHelp = Alvovio.Diag.BrileRo;
namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class SaveReportViewModel:NotifyPropertyChanged
    {
        /// <summary>
        /// Holds the folder as first set, so a save writes DefaultSaveFolder back only when the
        /// user picked a different one.
        /// </summary>
        String DefaultDestFolder = null;

        internal bool IsSaved { get; set; } = false;

        string _DestFolder = null;

        public LtString CustInfoStr { get; set; } = "CustomerInformationOptional_LT";
        public LtString FileInfoStr { get; set; } = "FileInformation_LT";
        public LtString SaveFileStr { get; set; } = "SaveFile_LT";
        public LtString SaveFolderStr { get; set; } = "SaveFolder_LT";
        public LtString BrowseFolderStr { get; set; } = "BrowseFolder_LT";
        public LtString OpenFileLocStr { get; set; } = "OpenFileLoc_LT";
        public LtString SaveStr { get; set; } = "Save_LT";
        public LtString SaveSendStr { get; set; } = "SaveSend_LT";
        public LtString OpenUpdateStr { get; set; } = "OpenUpdateSupportCase_LT";
        public LtString NameStr { get; set; }
        public LtString CantOpenStr { get; set; } = "CantOpenFolder_LT";
        public LtString FolderDoesNotExistStr { get; set; } = "FolderDoesNotExist_LT";

        /// <summary>
        /// Recomputed on every get, which opens the database whenever the Sfdc brand is displayed.
        /// </summary>
        [DependsOn("SaveSendStr", "OpenUpdateStr")]
        [NonLocalize]
        public LtString UploadButtonStr
        {
            get
            {
                if (IsAutoSupportEnabled())
                    return OpenUpdateStr;
                return SaveSendStr;
            }
        }

        /// <summary>
        /// The EnableSfdc DbVar is read only when the Sfdc product is displayed, defaulting to "1".
        /// "0" disables, "1" enables, and any other text is a minimum application version. Example:
        /// a setting of "5.0" with app version 4.9 makes CompareTo return -1, so the result is
        /// false; 5.0 or later gives true.
        /// </summary>
        private bool IsAutoSupportEnabled()
        {
            if(UiProperties.Current.IsUiProductDisplayed(ProductBrand.Sfdc))
            {
                //check sdb table
                using (var db = App.Current.Sdb.OpenDb())
                {
                    String enabled = Alvovio.Diag.Framework.DbVar.Get<string>(db, "EnableSfdc", "1");

                    switch (enabled)
                    {
                        case "0":
                            return false;
                        case "1":
                            return true;
                        default:
                            // Any other value is the minimum application version for which the feature is enabled
                            return !(new Alvovio.Diag.Framework.SdVersion(Alvovio.Diag.Framework.SdVersion.Type.Application, Alvovio.Diag.Framework.App.Current.Version).CompareTo(new Alvovio.Diag.Framework.SdVersion(Alvovio.Diag.Framework.SdVersion.Type.Application, enabled)) == -1);
                    }
                }
            }
            return false;
        }

        public String DestFolder
        {
            get
            {
                return _DestFolder;
            }

            set
            {
                _DestFolder = value;
                this.OnPropertyChanged("DestFolder");
             }
        }
        public String File { get; private set; } = null;

        [Localize]
        public ObservableCollection<CustInfo> CustInfoList { get; set; }

        internal SaveReportViewModel()
        {
            Init();
        }

        void Init()
        {
            IsSaved = false;
            CustInfoList = new ObservableCollection<CustInfo>();
            CreateCustInfoList();
            SetDestFolderAndFile();
            // Any UiProperties change, not only the brand, raises UploadButtonStr again.
            UiProperties.Current.PropertyChanged += UiBrandChanged;
        }

        private void UiBrandChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("UploadButtonStr");
        }

        void CreateCustInfoList()
        {
            CustInfoList.Add(new CustInfo("Name_LT", Tables.CustomerInfo.CustomerInfoType.Name)); // Order defines position in user interface
            CustInfoList.Add(new CustInfo("Company_LT", Tables.CustomerInfo.CustomerInfoType.Company));
            CustInfoList.Add(new CustInfo("Case_LT", Tables.CustomerInfo.CustomerInfoType.Case));
            CustInfoList.Add(new CustInfo("Contact_LT", Tables.CustomerInfo.CustomerInfoType.Contact, 50));
            CustInfoList.Add(new CustInfo("Issue_LT", Tables.CustomerInfo.CustomerInfoType.Issue, 100));

            // Runs after the list is built, because filling matches each existing field by its
            // Type.
            FillCustInfoList();
        }

        /// <summary>
        /// Each field takes the stored value for its type. A missing record leaves the fields
        /// empty. Any exception, including a failure to open the database, is swallowed and also
        /// skips the notification.
        /// </summary>
        void FillCustInfoList()
        {
            try
            {
                using (var db = Diag.Framework.App.Current.Sdb.OpenDb())
                {
                    Tables.CustomerInfo info = Tables.CustomerInfo.Lookup(db);

                    if (info != null)
                    {
                        foreach (CustInfo item in CustInfoList)
                        {
                            item.Value = info[item.Type];
                        }
                    }
                }

                this.OnPropertyChanged("CustInfoList");
            }
            catch
            {
            }
        }

        void SetDestFolderAndFile()
        {
            // Both fields get the same value, so an unchanged folder at save time leaves
            // DefaultSaveFolder untouched.
            DestFolder = DefaultDestFolder = SymHelp.DefaultSaveFolder;
            File = App.Current.GetSaveFilename();
            this.OnPropertyChanged("File");
            this.OnPropertyChanged("CustInfoList");
        }

        /// <summary>
        /// Returns true at once when ScanLPCompleted is set. Otherwise it opens the database and
        /// counts non-self-help scans. Exceptions from the database propagate to the caller.
        /// </summary>
        internal static Boolean NonSelfHelpScansHaveRun()
        {
            if (ThreatScanSettings.Current.ScanLPCompleted)
                return true;

            using (var db = Framework.App.Current.Sdb.OpenDb())
                return SdProdScan.NonSelfHelpScans(db) > 0;
        }

        Boolean EnoughDataCollectedForSave()
        {
            const string CollectMoreData = "CollectMoreData_LT";
            const string SaveAnyway = "SaveAnyway_LT";
            if (NonSelfHelpScansHaveRun())
                return true;
            // A null result, such as a dismissed dialog, becomes "" and falls to the default case,
            // which cancels the save. The cases compare against the button tags, so Show is
            // expected to return the tag of the chosen button.
            String error = LtMessageBox.Show(SdRptTbl.StatusType.STATUS_WARNING,
                                              "WarnIfOnlySelfHelpScans1_LT",
                                              "WarnIfOnlySelfHelpScans2_LT",
                                              CollectMoreData,
                                              SaveAnyway) ?? "";
            //NonLocalize: These strings are in english, but we do not need to convert them to LtStrings
            switch (error)
            {
                case CollectMoreData:
                    // Sends the user to the threat scan page with a data-collection argument and
                    // abandons this save.
                    AppUi3.Current.Navigate(AppUi.Button.ScanForThreats.ToString(), "CollectDataForSupport");
                    return false;
                case SaveAnyway:
                    return true;
                default:
                    return false;
            }
        }

        internal void ButtonSaveClicked()
        {
            if (!EnoughDataCollectedForSave())
                return;

            // Set before the dialog runs and stays true even if the save then fails or is
            // canceled.
            IsSaved = true;
            if (DestFolder != DefaultDestFolder)
                SymHelp.DefaultSaveFolder = DestFolder;

            try
            {
                var saving = new SavingViewModel
                {
                    SourceFile = Framework.App.Current.Sdb.FileNameInTemp,
                    DestFile = Path.Combine(DestFolder, File),
                    CustomerInfo = GetCustInfo()
                };
                saving.ShowDialog();
            }
            catch (ArgumentException)
            {
                LtMessageBox.Show("SaveToInvalidPath_LT", UiNames.ThisApp);
            }
            catch (Exception)
            {
                LtMessageBox.Show("NotifyFileUpload_LT", UiNames.ThisApp);
            }
        }

        /// <summary>
        /// Copies each field's value into a fresh record according to its Type; types not listed in
        /// the switch are ignored. It also marks the form as saved.
        /// </summary>
        internal Tables.CustomerInfo GetCustInfo()
        {
            var info = new Tables.CustomerInfo();

            foreach (CustInfo item in CustInfoList)
            {
                switch (item.Type)
                {
                    case Tables.CustomerInfo.CustomerInfoType.Name:
                        info.Name = item.Value;
                        break;
                    case Tables.CustomerInfo.CustomerInfoType.Company:
                        info.Company = item.Value;
                        break;
                    case Tables.CustomerInfo.CustomerInfoType.Case:
                        info.Case = item.Value;
                        break;
                    case Tables.CustomerInfo.CustomerInfoType.Contact:
                        info.Contact = item.Value;
                        break;
                    case Tables.CustomerInfo.CustomerInfoType.Issue:
                        info.Issue = item.Value;
                        break;
                }
            }

            IsSaved = true;
            return info;
        }
    }
}
