/*
 * Hosts four scan-result panels, each given its own view model, titled and updated before it
 * becomes that panel's DataContext. The view model builds them at most once while _Valid stays
 * true. Invalidate lets the next Update, from the constructor or OnLoaded, rebuild them.
 */
using System.Windows.Controls;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
	/// <summary>
	/// Interaction logic for ScanStatusReadOnly.xaml
	/// </summary>
	public partial class ScanStatusReadOnly : UserControl
	{
		public ScanStatusReadOnly()
		{
			InitializeComponent();
			DataContext = new ScanStatusReadOnlyVM( this );
		}
	}

	public class ScanStatusReadOnlyVM : UserControlViewModel<ScanStatusReadOnly> {
		bool _Valid = false;
		public ScanStatusReadOnlyVM( ScanStatusReadOnly control ) : base( control ) {
			if(null != View) {
				Update();
			}
        }

        protected override void OnLoaded() {
			Update();
		}

		internal void Invalidate() {
			_Valid = false;
		}

		internal void Update() {
			if( !_Valid ) {
				// LtString.Format fills one-based placeholders, so {1} and {2} take the two IDs in
				// order.
				var report = new ProductScanResultsVM( View.ReportResults ) { TitleFontSize = 16, Title = LtString.Format( "{1} / {2}", "CommonIssues_LT", "InstallRequirements_LT" ) };
				report.Update();
				View.ReportResults.DataContext = report;

				var threat = new ThreatScanResultsVM( View.ThreatResults ) { TitleFontSize = 16, Title = "ThreatAnalysisScan_LT" };
				threat.Update();
				View.ThreatResults.DataContext = threat;

				var spe = new SpeScanResultsVM( View.SpeResults ) { TitleFontSize = 16, Title = "PowerEraser_LT" };
				spe.Update();
				View.SpeResults.DataContext = spe;

				var lpa = new LpaScanResultsVM( View.LpaResults ) { TitleFontSize = 16, Title = "LoadPoint_LT" };
				lpa.Update();
				View.LpaResults.DataContext = lpa;

				_Valid = true;
			}
		}
	}
}
