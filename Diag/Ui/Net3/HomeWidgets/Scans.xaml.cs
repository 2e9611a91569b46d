/*
 * Home-screen widget that starts scans and reports whether threat analysis can run on this
 * machine. Each of the three command getters builds a fresh RelayCommand that opens a scan overlay
 * in the matching mode and queues it with the app UI, which takes over from there. The OS lookup
 * behind IsThreatAnalysisSupported is created on first use and cached, so later reads reuse it.
 * Three bool dependency properties, all defaulting to true, let the XAML host turn sections and
 * line wrapping on or off.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using Alvovio.Diag.Os;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
	public partial class Scans : UserControl
	{
		private Alvovio.Diag.Os.SdSystem _SdSystem {
			get {
				// Lazy: the first read builds the system info and stores it in _SdSystem1, and the
				// ?? keeps later reads from building it again.
				return _SdSystem1 ?? (_SdSystem1 = new Alvovio.Diag.Os.ScSdSystem().GetSdSystem());
			}
		}
		private Alvovio.Diag.Os.SdSystem _SdSystem1;
		public Scans()
		{
			InitializeComponent();
		}

		public bool ShowThreatAnalysis
		{
			get { return (bool)GetValue(ShowThreatAnalysisProperty); }
			set { SetValue(ShowThreatAnalysisProperty, value); }
		}

		public static readonly DependencyProperty ShowThreatAnalysisProperty = DependencyProperty.Register(
			"ShowThreatAnalysis", typeof(bool), typeof(Scans), new PropertyMetadata(true)
		);

		public bool ShowCollectData
		{
			get { return (bool)GetValue(ShowCollectDataProperty); }
			set { SetValue(ShowCollectDataProperty, value); }
		}
		
		public static readonly DependencyProperty ShowCollectDataProperty = DependencyProperty.Register(
			"ShowCollectData", typeof(bool), typeof(Scans), new PropertyMetadata(true)
		);


		public bool BreakScanTextIntoMultipleLines
		{
			get { return (bool)GetValue(BreakScanTextIntoMultipleLinesProperty); }
			set { SetValue(BreakScanTextIntoMultipleLinesProperty, value); }
		}
		public static readonly DependencyProperty BreakScanTextIntoMultipleLinesProperty = DependencyProperty.Register(
			"BreakScanTextIntoMultipleLines", typeof(bool), typeof(Scans), new PropertyMetadata(true)
		);

		/// <summary>
		/// Nothing is returned or awaited here; the queued overlay runs on its own once the app UI
		/// shows it.
		/// </summary>
		private void OpenScanDialog(ScanOverlayVM.Mode mode)
		{
			// just open it, and when done it will handle redirecting
			ScanOverlayVM newDialog = new ScanOverlayVM(mode, false);
			AppUi3.Current.QueueOverlay(newDialog , false);
		}

		public System.Windows.Input.ICommand CommonIssuesCmd
		{
			get
			{
				return new RelayCommand(o => OpenScanDialog(ScanOverlayVM.Mode.CommonIssues));
			}
		}

		public System.Windows.Input.ICommand ThreatScanCmd
		{
			get
			{
				return new RelayCommand(o => OpenScanDialog(ScanOverlayVM.Mode.ThreatScan));
			}
		}

		public System.Windows.Input.ICommand CollectDataCmd
		{
			get
			{
				return new RelayCommand(o => OpenScanDialog(ScanOverlayVM.Mode.DataCollection));
			}
		}

		/// <summary>
		/// whether the current operating system supports Threat Analysis
		/// </summary>
		public bool IsThreatAnalysisSupported
		{
			get
			{
				// The four listed Windows 2003 and XP types return false; every other OS type,
				// including any not listed here, falls through to true.
				switch (_SdSystem.OsType)
				{
					case  Alvovio.Diag.Framework.SdOs.OsType.Windows2003:
					case  Alvovio.Diag.Framework.SdOs.OsType.Windows2003_R2:
					case  Alvovio.Diag.Framework.SdOs.OsType.WindowsXp:
					case  Alvovio.Diag.Framework.SdOs.OsType.WindowsXp64:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// String value to be shown to tell the user why they can't do a threat analysis on this computer
		/// </summary>
		public string ThreatAnalysisNotSupported
		{
			get
			{
				try
				{
					// Any failure while formatting drops to the empty catch, and the fixed key
					// string below is returned in place of the formatted text.
					return LtString.Format("ThreatAnalysisNotSupported_LT", "Windows 2003");
				}
				catch (Exception)
				{
				}
				return "ThreatAnalysisNotSupportedUnknown_LT";
			}
		}
	}
}
