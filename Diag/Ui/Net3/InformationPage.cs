/*
 * A navigation page that lists one summary report per flow document in the database, caching the
 * list in static state shared by all instances. Loading the view subscribes to language changes
 * and reloads. Reload does nothing while the cache is valid and was built for the current ISO.
 * Otherwise it rebuilds the list, swaps it in and raises SummaryReports. Invalidate forces the
 * next reload to rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net;

namespace Alvovio.Diag.Ui.Net3 {
	public class InformationPage : NavBarPage {
		private InformationPageUi _Ui;
		private int _ReloadingCount = 0;
		private bool _Reloading = false;
		private int _Progress;
		public static void Invalidate() {
			_Valid = false;
		}

		public class SummaryReport : SelectableItem {
			public string Title { get; set; }
			public FlowDocument Report { get; set; }
		}

		private static SingleSelectionCollection<SummaryReport>
			_SummaryReports = new SingleSelectionCollection<SummaryReport>();
		public InformationPage() {
			Name = "Information_LT";
			PageContent = _Ui = new InformationPageUi() { DataContext = this };
			_Ui.Loaded += _Ui_Loaded;
			_Ui.Unloaded += _Ui_Unloaded;
		}

		public SingleSelectionCollection<SummaryReport> SummaryReports {
			get { return _SummaryReports; }
		}
		private void IsoChanged(String iso, DbLang local, DbLang sdb) {
			Reload();
		}
		private void _Ui_Loaded(Object sender, RoutedEventArgs e) {
			UiProperties.Current.IsoChanged += IsoChanged;
			using(App.Current.Sdb.OpenDb())
				Reload();
		}
		private void _Ui_Unloaded(Object sender, RoutedEventArgs e) {
			UiProperties.Current.IsoChanged -= IsoChanged;
		}

		private int ReloadingCount {
			get { return _ReloadingCount; }
			set {
				_ReloadingCount = value;
				Reloading = (value != 0);
			}
		}
		public bool Reloading {
			get { return _Reloading; }
			set {
				_Reloading = value;
				OnPropertyChanged("Reloading");
			}
		}
		public int Progress {
			get { return _Progress; }
			set {
				_Progress = value;
				OnPropertyChanged("Progress");
			}
		}

		void Reload() {
			if(_Valid && App.Current.Iso == _RenderedIso)
				return;
			_Valid = false;
			// The new list is filled before it is assigned, so a failure keeps the old reports and
			// leaves _Valid false, and the next Reload tries again.
			SingleSelectionCollection<SummaryReport> reports = new SingleSelectionCollection<SummaryReport>();
			using(Db db = App.Current.Sdb.OpenDb()) {
				try {
					foreach(SummaryReport report in Reload(null, db))
						reports.Add(report);
					_SummaryReports = reports;
					OnPropertyChanged("SummaryReports");
					_Valid = true;
					_RenderedIso = App.Current.Iso;
				} catch {
					_Valid = false;
				}
			}
		}

		/// <summary>
		/// A failure on OsSummary escapes to the outer catch and ends the loop, keeping the reports
		/// already built. Failures on other documents are skipped one by one. Only cancellation is
		/// rethrown. Progress is i*100/Count; for example, the 3rd of 4 documents reports 75.
		/// </summary>
		List<SummaryReport> Reload(BackgroundWorker bw, Db db) {
			List<SummaryReport> reports = new List<SummaryReport>();
			try {
				ICollection<FlowDoc> docs = FlowDoc.LookupList(db);
				if(bw != null) bw.CheckForCancel();
				int i = 0;
				foreach(FlowDoc doc in docs) {
					if(doc.Name == "OsSummary") {
						reports.Add(CreateReport(doc, "SystemInformation_LT"));
					} else {
						try {
							reports.Add(CreateReport(doc));
						} catch {
						}
					}
					i++;
					if(bw != null) {
						bw.CheckForCancel();
						bw.ReportProgress((i * 100) / docs.Count);
					}
				}
			} catch(OperationCanceledException) {
				throw;
			} catch {
			}
			// CreateReport returns null unless its delegate assigned a report, so nulls are
			// removed here.
			reports.RemoveAll(report => report == null);
			return reports;
		}
		SummaryReport CreateReport(FlowDoc doc, String label = null) {
			SummaryReport report = null;
			// The report and its FlowDocument are built inside the delegate passed to
			// InvokeUiThread, using a Db of its own. The local is read once that call returns.
			UiProperties.Current.InvokeUiThread(delegate {
				using(Db db = App.Current.Sdb.OpenDb())
					report = new SummaryReport() {
						Title = label ?? AppUi3.GetSavedProductDisplayName(doc.ShortName),
						Report = FlowDoc3.CreateSummary(db, new List<FlowDoc> { doc })
					};
			}, true);
			return report;
		}

		/// <summary>
		/// These are static, so every instance shares the cache state. _RenderedIso records the ISO
		/// the current reports were built for.
		/// </summary>
		static bool _Valid = false;
		static String _RenderedIso = "";
	}
}
