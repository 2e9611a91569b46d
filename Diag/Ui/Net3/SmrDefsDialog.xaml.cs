/*
 * Dialog that shows the scan definitions version stored in the application database and a status
 * text chosen from the definitions status passed in.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    using Smr = Alvovio.Diag.Framework.Win.SMR.Smr;
    /// <summary>
    /// Interaction logic for SmrDefsDialog.xaml
    /// </summary>
    public partial class SmrDefsDialog : Window
    {
        public SmrDefsDialog(Smr.DefStatusType status) {
            InitializeComponent();
            this.Title = Alvovio.Help.UiNames.ThisApp;
            Owner = Application.Current.MainWindow;

            string defsVersion;
            // Any failure opening the database or reading the value is treated like a missing
            // version.
            try {
                using (Db db = App.Current.Sdb.OpenDb()) {
                    defsVersion = DbVar.Get(db, "SpeDefVersion", string.Empty);
                }
            } catch {
                defsVersion = null;
            }

            // A null or empty version shows "NoScanDefs_LT"; otherwise the version is formatted
            // into "ThreatScanDefs2_LT".
            if (string.IsNullOrEmpty(defsVersion)) {
                DefDetails = "NoScanDefs_LT";
            } else {
                DefDetails = LtString.Format(
                    "ThreatScanDefs2_LT",
                    defsVersion);
            }

            // UpToDate and UpdatedDefs share one text; Error and any unlisted value fall to the
            // error text.
            switch (status) {
                case Smr.DefStatusType.NonUpdatedDefs:
                    DefStatus = "DefaultDefs_LT";
                break;

                case Smr.DefStatusType.UpToDate:
                case Smr.DefStatusType.UpdatedDefs:
                    DefStatus = "CurrentDefs_LT";
                break;

                case Smr.DefStatusType.Error:
                default:
                    DefStatus = "DefsDlError_LT";
                break;
            }
        }

        public string DefDetails { get; private set; }
        public string DefStatus { get; private set; }
    }
}
