/*
 * A view model for the panel shown when reputation data is missing from the threat report. It
 * tests the reputation database through the shared ThreatAnalysisRepDbStatus and exposes testing,
 * offline and online flags. Its commands edit proxy settings and retest, navigate to saving the
 * report, or complete the report behind a progress dialog and reload the parent page.
 */
using System.ComponentModel;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
	public class NoRepVM : UserControlViewModel<NoRep>
	{
		/// <summary>
		/// The parent may be null; CompleteReport checks it before reloading.
		/// </summary>
		public NoRepVM(ThreatAnalysisPage parent)
		{
			_Parent = parent;
			UpdateRepDbStatus();
		}

		private ThreatAnalysisPage _Parent;

		private bool _IsTestingRepDb;
		public bool IsTestingRepDb
		{
			get { return _IsTestingRepDb; }
			set { _IsTestingRepDb = value; OnPropertyChanged("IsTestingRepDb"); }
		}

		private bool _IsOffline;
		public bool IsOffline
		{
			get { return _IsOffline; }
			set { _IsOffline = value; OnPropertyChanged("IsOffline"); }
		}

		private bool _IsOnline;
		public bool IsOnline
		{
			get { return _IsOnline; }
			set { _IsOnline = value; OnPropertyChanged("IsOnline"); }
		}

		public bool IsSameSession
		{
			get { return AppUi.Current.IsSameSession(); }
		}

		public ICommand ProxySettingsCmd
		{
			get
			{
				return new RelayCommand((o) =>
					{
						// The status is retested only when the dialog returns true.
						bool? result = new ThreatAnalysisProxySettings().ShowDialog();
						if (result == true)
						{
							UpdateRepDbStatus();
						}
					});
			}
		}

		public ICommand CompleteReportCmd
		{
			get
			{
				return new RelayCommand((o) => { CompleteReport(); });
			}
		}

		public ICommand SaveReportCmd
		{
			get
			{
				return new RelayCommand((o) =>
					{
						AppUi3.Current.Navigate("SaveReport_LT");

					});
			}
		}

		/// <summary>
		/// The flags are cleared and the handler is attached before UpdateStatus runs, so a change
		/// raised during that call is still seen.
		/// </summary>
		private void UpdateRepDbStatus()
		{
			IsOffline = false;
			IsOnline = false;

			IsTestingRepDb = true;

			ThreatAnalysisRepDbStatus.Current.PropertyChanged += RepStatusChanged;
			ThreatAnalysisRepDbStatus.Current.UpdateStatus();
		}

		private void RepStatusChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The handler detaches on the first notification of any property, so each
			// UpdateRepDbStatus call gets one result. Afterwards exactly one of IsOffline and
			// IsOnline is true.
			ThreatAnalysisRepDbStatus.Current.PropertyChanged -= RepStatusChanged;

			IsTestingRepDb = false;

			IsOffline = (ThreatAnalysisRepDbStatus.Current.RepDbStatus == ThreatAnalysisRepDbStatus.Status.NotAvailable);
			IsOnline = !IsOffline;
		}

		private void CompleteReport()
		{
			var vm = new Ui.QuickProgressVM<bool>(
				   "CompletingReportDots_LT",
				   (bw) =>
				   {
					   return Smr.ThreatScan.CompleteReport(bw);
				   }
			   );

			vm.ShowDialog();

			// Cached results are invalidated and the parent reloaded only if the reputation
			// database was available during completion.
			if (Smr.ThreatScanSettings.Current.WasRepDbAvailable)
			{
				ThreatAnalysisPage.Invalidate();
				if (_Parent != null)
				{
					_Parent.Reload();
				}
			}
		}
	}
}
