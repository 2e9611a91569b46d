/*
 * Builds the File menu from one static item list that every FileMenu instance shares: Save and
 * Upload entries, an Open entry, three view-mode entries and a Close entry. The constructor shows
 * or hides the view-mode entries according to application settings. EnableSaveMenu is the only
 * code here that turns Save on, and it recomputes Upload at the same time. Each UiModeMenuItem
 * writes its brand into the shared display mode when clicked, and shows a check mark through a
 * one-way binding to that mode.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Framework;

using SymHelpUi3 = Alvovio.Diag.Ui.Net3.BrileRoUi3;
namespace Alvovio.Diag.Ui.Net3
{
    class FileMenu : SdMenuItem
    {
        /// <summary>
        /// Starts disabled and is visible only for the ReportOpen status. EnableSaveMenu is the
        /// only code shown that enables it.
        /// </summary>
        private static SdMenuItem _SaveReport = new SdMenuItem(Strings.SaveReport_LT, () => SaveReport()) { IsEnabled = false, VisibleForReportFileStatuses = Alvovio.Help.OpenReportFileStatus.ReportOpen };
        private static SdMenuItem _UploadReport = new SdMenuItem(Strings.UploadReport_LT, () => UploadReport()) { VisibleForReportFileStatuses = Help.OpenReportFileStatus.NoReportOpen};   //Visible, but disabled until report is opened

        // UI view mode menu items
        private static SdMenuItem _UiShowConsumerProducts = new UiModeMenuItem(Strings.UiShowConsumerProducts_LT, Alvovio.Help.ProductBrand.Consumer);
        private static SdMenuItem _UiShowEnterpriseProducts = new UiModeMenuItem(Strings.UiShowEnterpriseProducts_LT, Alvovio.Help.ProductBrand.Enterprise);
        private static SdMenuItem _UiShowAllProducts = new UiModeMenuItem(Strings.UiShowAllProducts_LT, Alvovio.Help.ProductBrand.Combined);


        /// <summary>
        /// The list is static, so every FileMenu wraps these same item objects. The null entry sits
        /// between the report actions and the view-mode items, and SdMenuItem decides how it is
        /// rendered.
        /// </summary>
        private static List<SdMenuItem> m_items = new List<SdMenuItem>()
        {
            _SaveReport, _UploadReport, new SdMenuItem(Strings.OpenReport_LT, () => OpenReport()), null,
            _UiShowConsumerProducts, _UiShowEnterpriseProducts, _UiShowAllProducts,
            new SdMenuItem(Strings.Close_LT, () => System.Windows.Application.Current.MainWindow.Close())
        };


        public FileMenu()
            : base(Strings.File_LT, m_items)
        {
            // Because the items are shared, each new FileMenu rewrites the visibility of the same
            // three objects with the current setting.
            bool is_display_switching_enabled = Alvovio.Help.Settings.ApplicationSettings.HasUIChoice();
            _UiShowConsumerProducts.IsVisible = is_display_switching_enabled;
            _UiShowEnterpriseProducts.IsVisible = is_display_switching_enabled;
            _UiShowAllProducts.IsVisible = is_display_switching_enabled;
        }

        internal static void EnableSaveMenu()
        {
            _SaveReport.IsEnabled = true;
            SetUploadMenuState();
        }

        private static void SetUploadMenuState()
        {
            // Upload is enabled only when App.Current.Sdb exists and its FileNameInTemp is set. If
            // either is missing, it stays disabled.
            _UploadReport.IsEnabled = (App.Current.Sdb != null) && App.Current.Sdb.FileNameInTemp != null;
        }

        private static void SaveReport()
        {
            // The save page has to be added before Navigate can find it by its title string.
            SymHelpUi3.Current.AddSavePage();
            SymHelpUi3.Current.Navigate(Strings.SaveReport_LT, null);
        }

        private static void UploadReport()
        {
            // Passes the original file name to the upload dialog, not the temp copy that
            // SetUploadMenuState checks.
            new SfdcUploadWindowVM(App.Current.Sdb.FileNameOriginal, null, true).ShowDialog();
        }

        private static void OpenReport()
        {
            string openpath;
            // If the open dialog is cancelled, nothing else happens and the current page stays as
            // it is.
            if(Alvovio.Diag.Ui.OpenReportFile.ShowOpenDialog(out openpath))
            {
                var open_report_file = new Alvovio.Diag.Ui.OpenReportFile();
                // Passing false suppresses the telemetry ping for opens made from the menu; the
                // opened report's first page is shown.
                if (open_report_file.OpenFile(openpath, false))        //don't emit ping
                    AppUi3.Current.NavigateFirst();
            }
        }
    }

    class UiModeMenuItem : SdMenuItem
    {
        private Alvovio.Help.ProductBrand _Brand;

        /// <summary>
        /// The command writes the brand into the shared mode. The check mark comes only from the
        /// binding below, so it follows the mode rather than the click.
        /// </summary>
        public UiModeMenuItem(string ltid, Alvovio.Help.ProductBrand brand)
        {
            _Brand = brand;
            Name = ltid;
            Command = new RelayCommand((indiff) =>
            {
                Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode = _Brand;
            });
            // EqualityConverter is given this item's brand as its parameter. When the mode
            // changes, every UiModeMenuItem re-evaluates IsChecked against its own brand.
            System.Windows.Data.BindingOperations.SetBinding(this, SdMenuItem.IsCheckedProperty,
                new System.Windows.Data.Binding("UiProductDisplayMode")
                {
                    Source = Alvovio.Help.UI.UiProperties.Current,
                    Mode = System.Windows.Data.BindingMode.OneWay,
                    Converter = new EqualityConverter(),
                    ConverterParameter = _Brand,
                }
            );
        }
    }
}
