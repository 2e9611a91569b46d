/*
 * Builds the home page's list of support resources and shows it in a HomePageUi whose data context
 * is the page itself, so the view binds to SupportResources. The constructor fills the list and
 * subscribes to the end of initial data collection. When that event fires, the page either shuts
 * the application down because the user database is absent or refreshes the view. Two entries run
 * local actions that check the user's choice in a message box before queuing a scan overlay or
 * navigating to the save-report page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using System.Windows;
using Alvovio.Help.UI;
using Alvovio.Help;
using SymHelpUi3 = Alvovio.Diag.Ui.Net3.BrileRoUi3;
namespace Alvovio.Diag.Ui.Net3
{
    public class HomePage : NavBarPage
    {
        private HomePageUi _Ui;

        public const string Name = "Home_LT";

        public HomePage()
        {
            // The collection must exist before AddSupportResources runs, because the
            // SupportResources property returns this field directly and every Add would otherwise
            // hit null.
            _SupportResources = new ObservableCollection<SupportResource>();
            AddSupportResources();
            base.Name = Name;
            _Ui = new HomePageUi() { DataContext = this };
            this.PageContent = _Ui;
            // The view is not refreshed in the constructor; OnStartupComplete refreshes it once
            // initial data collection has finished.
            SymHelpUi3.Current.Startup.InitialDataCollectionCompleted.Subscribe(OnStartupComplete);
        }

        private void OnStartupComplete( object sender, System.EventArgs args )
        {
            if ( !Alvovio.Help.Globals.UserSdb.Current.IsPresent )
            {
                // handles when totally unable to create and open user db (such as permissions issue when user is in secure mode)
                LtMessageBox.Show( SdRptTbl.StatusType.Error, "UnableToCreateDb_LT", App.Current.PrivateTempDir.Remove( App.Current.PrivateTempDir.LastIndexOf( '\\' ) + 1 ), new string[] { "Exit_LT" } );
                // The return after Shutdown keeps the refresh below from running when the database
                // is absent.
                Application.Current.Shutdown();
                return;
            }

            _Ui.Refresh();
        }

        private ObservableCollection<SupportResource> _SupportResources;
        public ObservableCollection<SupportResource> SupportResources { get { return _SupportResources; } }

        /// <summary>
        /// A brand argument makes an entry's IsVisible follow whether that brand is displayed.
        /// SpecificProductsOnly drops the all-products menu entries, and IsTrainingLink opens the
        /// training link directly instead of a menu.
        /// </summary>
        void AddSupportResources()
        {
            SupportResources.Add(new SupportResourceCed(new IconSearch(), "SearchKB_LT", "SearchKBTip_LT",
                SymHelpLink.Key.SearchSupportKb));

            SupportResources.Add(new SupportResourceCed(new IconHeads(), "BrowseForums_LT", "BrowseForumsTip_LT",
                SymHelpLink.Key.VisitForumBeta, ProductBrand.Selsarex));

            SupportResources.Add(new SupportResourceCed(new IconHeads(), "VisitProductSupportSite_LT", "VisitProductSupportSiteTip_LT",
                SymHelpLink.Key.VisitProductSupportSite, ProductBrand.Enterprise) { SpecificProductsOnly = true });

            SupportResources.Add(new SupportResourceAction(OpenOrUpdateCase, new IconHead(),
                "OpenOrUpdateCaseWithEvidence_LT", LtString.Format("OpenOrUpdateCaseWithEvidenceTip_LT", "Alvovio Diagnostic Tool"),
                SymHelpLink.Key.OpenSupportCase, ProductBrand.Enterprise));
            SupportResources.Add(new SupportResourceAction(CollectCustomFiles, new IconFolders(),
                "CollectAndUploadFiles_LT", "CollectAndUploadFilesTip_LT", SymHelpLink.Key.CustomFiles));

            SupportResources.Add(new SupportResourceCed(new IconEmail(), "ContactSelsarexSupport_LT", "ContactSelsarexSupportTip_LT",
                SymHelpLink.Key.SelsarexSupport, ProductBrand.Selsarex));
            
            SupportResources.Add(new SupportResourceCed(new IconTraining(), "EducationServices_LT", "EducationServicesKBTip_LT",
                SymHelpLink.Key.EducationKbs) { IsTrainingLink = true });
        }

        void OpenOrUpdateCase()
        {
            // The case page is reached only after non-self-help scans have run; otherwise the user
            // is first offered a data collection.
            if (SaveReportViewModel.NonSelfHelpScansHaveRun())
                AppUi3.Current.Navigate("SaveReport_LT", "UpdateCase");
            else
                PromptForCollectingData();
        }

        void CollectCustomFiles()
        {
            // Only the collect-files button proceeds; the virus submission and cancel choices
            // queue nothing.
            if (ShowMalwareWarning())
            {
                SelsarexTelemetry.SendUiPing(UiActivityType.customFiles.ToString());
                ScanOverlayVM.Mode mode = ScanOverlayVM.Mode.CustomFilesOnly;
                AppUi3.Current.QueueOverlay(new ScanOverlayVM(mode, false), false);
            }
        }

        bool ShowMalwareWarning()
        {
            string choice = LtMessageBox.Show(SdRptTbl.StatusType.Serious,
                                              "DoNotSendVirus_LT", "DoNotSendVirusMoreInfo_LT",
                                              new string[] { "CollectFilesButton_LT", "VirusSubmitButton_LT", "Cancel_LT" });

            if (choice == "VirusSubmitButton_LT")
            {
                var url = new CedUrlClicked(CED.UrlForCed("kbclick", "submitvirus.info"), KbClickType.UrlClick, string.Empty);//url for submit to company
                url.Display();
            }

            // Returns true only for the collect-files choice, so even after the submission page
            // opens, the caller stops.
            return choice == "CollectFilesButton_LT";
        }

        void PromptForCollectingData()
        {
            // A null result becomes an empty string, which matches no button and so behaves like
            // Cancel.
            string result = LtMessageBox.Show( LtString.Format(
                "MustCollectDataForSupportCase_LT", UiNames.ThisApp ), UiNames.ThisApp,
                new string[] { "CollectData_LT", "Cancel_LT" } ) ?? "";

            if (result == "CollectData_LT")
            {
                AppUi3.Current.QueueOverlay(new ScanOverlayVM(ScanOverlayVM.Mode.DataCollection, false), false);
            }
        }
    }
}
