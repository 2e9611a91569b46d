/*
 * Navigation page that hosts the threat analysis report: when its UI loads it shows the tabbed
 * report if ThreatScanSettings reports WasRepDbAvailable, otherwise a NoRep view. A static
 * validity flag, together with the one in ThreatAnalysisTabViewVM, controls whether a reload does
 * any work.
 */
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag.Smr;
using Alvovio.Diag.Ui.Net3.ThreatReport;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatAnalysisPage.xaml
    /// </summary>
    public class ThreatAnalysisPage : NavBarPage
    {
        public const string Name = "ThreatAnalysis_LT";

        static bool _Valid = false;

        ThreatAnalysisPageUi _Ui;

        /// <summary>
        /// Clears the page's flag and the tab view model's flag, so the next Reload rebuilds the
        /// report and its tabs.
        /// </summary>
        public static void Invalidate() { _Valid = false; ThreatAnalysisTabViewVM.Invalidate(); }

        public ThreatAnalysisPage() {
            base.Name = Name;

            PageContent =
            _Ui = new ThreatAnalysisPageUi {
                DataContext = this
            };

            Invalidate();

            _Ui.Loaded += _Ui_Loaded;
        }

        public override void ExecuteSubcommand(string command) {
            // Subcommands are ignored while the NoRep view or nothing is shown.
            var ui = this.Report as ThreatAnalysisTabView;
            if (ui != null) {
                ui.ExecuteSubcommand(command);
            }
        }

        void _Ui_Loaded(object sender, RoutedEventArgs e) {
            Reload();
        }

        object _Report;
        public object Report { 
            get { return _Report; } 
            set {
                _Report = value;
                OnPropertyChanged("Report");
            }
        }

        internal void Reload() {
            if (!_Valid) {
                // An existing tab view is updated in place rather than replaced; the NoRep view is
                // created only when it is not already shown.
                if (ThreatScanSettings.Current.WasRepDbAvailable) {
                    var ui = this.Report as ThreatAnalysisTabView;
                    if (ui != null) {
                        ui.Update();
                    } else {
                        this.Report = new ThreatAnalysisTabViewVM().View;
                    }
                } else {
                    if (!(this.Report is NoRep)) {
                        this.Report = new NoRepVM(this).View;
                    }
                }
            }
        }
    }
}
