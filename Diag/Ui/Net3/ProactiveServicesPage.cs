/*
 * A navigation page that shows a protection overview document and offers Word export and a
 * configuration review. The constructor wraps the given document in a PsFlowDoc, binds its
 * FlowDocument through FlowDocSource, then creates the view with this page as DataContext. Usage
 * pings go out on the first load and on each command run. Subclasses supply DetailReportButtonCmd
 * and the OnLoaded and OnUnloaded hooks. Here the command is null, so the review button is hidden
 * and the review command only sends its ping.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Alvovio.Diag.Document;
using Alvovio.Diag.Framework;
using Alvovio.Diag.IO;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui.Net;
using Alvovio.Help;
using Alvovio.Help.Factory;
using Alvovio.Help.Pings;
using Alvovio.Help.UI;
using Ping = Alvovio.Help.Ping;

namespace Alvovio.Diag.Ui.Net3 {
	public class ProactiveServicesPage : NavBarPage {
		ProactiveServicesPageUi _Ui;
		Alvovio.Diag.Framework.PsDoc.Document _PsDoc;
		/// <summary>
		/// DetailReportButtonTitle returns this label only while the detail button is visible, and
		/// null otherwise.
		/// </summary>
		private String _DetailReportButtonTitle = "BeginConfigurationReview_LT";		
		public bool IsOpened { get; set; }		
		public virtual ICommand DetailReportButtonCmd {
			get { return null; }
		}
		
		/// <summary>
		/// Each get creates a new RelayCommand. Every click sends the ping. The paid-review warning
		/// appears only when a detail command exists, and that command runs only if the user picks
		/// Ok_LT.
		/// </summary>
		public ICommand ConfigReviewCmd {
			get {
				return new RelayCommand(o => {
					var dataPing = new UiActionProducts2
					{
						Activity = UiActivityType.PROTECTION_SAVE_AS_WORD,
						Mode = UiModeType.Normal,
						Data = "Configuration Review",
						Data2 =  "Begin Configuration Review clicked",
					};
					new JsonPing<UiActionProducts2>(dataPing).Send();
					if(DetailReportButtonCmd != null && LtMessageBox.Show("ConfigReviewPaidWarning_LT", null, new String[] { "Ok_LT", "Cancel_LT" }) == "Ok_LT")
					{
						DetailReportButtonCmd.Execute(o);
					}
					});
			}
		}
		
		public bool IsDetailReportButtonEnabled {
			get { return _IsDetailReportButtonEnabled; }
			set {
				_IsDetailReportButtonEnabled = value;
				OnPropertyChanged("IsDetailReportButtonEnabled");
			}
		}

		[DependsOn("IsDetailReportButtonVisible")]
		public String DetailReportButtonTitle {
			get { return (IsDetailReportButtonVisible  ? _DetailReportButtonTitle : null); }
			set { }
		}
		
		public ProactiveServicesPage(String name, Alvovio.Diag.Framework.PsDoc.Document doc) {
			Name = name;
			ReloadDocument(doc);
			PageContent = _Ui = new ProactiveServicesPageUi() { DataContext = this };
			_Ui.Loaded += _Ui_Loaded;
			_Ui.Unloaded += _Ui_Unloaded;

			DetailReportButtonTitle = "CreateDetailReport_LT";
		}

		void _Ui_Unloaded(object sender, RoutedEventArgs e) {
			OnUnloaded();
		}
		void _Ui_Loaded(object sender, RoutedEventArgs e) {
			// IsOpened limits the open-tab ping to the first load of this instance, while OnLoaded
			// runs on every load.
			if(!IsOpened) {
				UiActionProducts2 dataPing = new UiActionProducts2 {
					Activity = UiActivityType.PRODUCTS_PROTECTION_OVERVIEW,
					Mode = UiModeType.Normal,
					Data2 = "open review tab"
				};
				new JsonPing<UiActionProducts2>(dataPing).Send();
				IsOpened = true;
			}
			OnLoaded();
		}
		protected virtual void OnLoaded() {
		}
		protected virtual void OnUnloaded() {
		}
		/// <summary>
		/// A null document leaves _Document and FlowDocSource unchanged, but _PsDoc still becomes
		/// null, which makes CanCreateWordDocument false.
		/// </summary>
		protected void ReloadDocument(Alvovio.Diag.Framework.PsDoc.Document doc) {
			_PsDoc = doc;
			if(doc != null) {
				_Document = new PsFlowDoc(doc);
				FlowDocSource = _Document.FlowDocument;

			}
		}
		private System.Windows.Documents.IDocumentPaginatorSource _FlowDocSource;
		public System.Windows.Documents.IDocumentPaginatorSource FlowDocSource {
			get { return _FlowDocSource; }
			set {
				_FlowDocSource = value;
				OnPropertyChanged("FlowDocSource");
			}
		}
		private PsFlowDoc _Document;
		public bool IsEmpty {
			get { return _Document == null; }
		}
		private bool _IsDetailReportButtonEnabled;
		
		public ICommand WordDocCmd {
			get {
				// Saves only if the company name dialog returned true. Any exception, including
				// one from the save, is shown as CreateWordDocError_LT with its message.
				return new RelayCommand(o => {
					try {
						UiActionProducts2 dataPing = new UiActionProducts2 {
							Activity = UiActivityType.PROTECTION_SAVE_AS_WORD,
							Mode = UiModeType.Normal,
							Data = "Protection Overview",
							Data2 = "Save as Word Document button is pressed"
						};
						new JsonPing<UiActionProducts2>(dataPing).Send();
						if(AskForCompanyName()) {
							SaveDocument(_PsDoc, null);
						}
					} catch(Exception ex) {
						LtMessageBox.Show(LtString.Format("CreateWordDocError_LT", ex.Message), null);
					}
				});
			}
		}
		
		bool AskForCompanyName() {
			AskForCompanyNameVM vm = new AskForCompanyNameVM() { };

			bool? result = vm.ShowDialog();
			return result == true;
		}
		
		/// <summary>
		/// Returns false if the file dialog is cancelled. A non-null sdPsDoc takes precedence and
		/// goes through the dialog-based overload; otherwise doc is written directly. Returns true
		/// once a name is chosen, even if no Word writer exists.
		/// </summary>
		public static bool SaveDocument(Alvovio.Diag.Framework.PsDoc.Document doc, SdPsDoc sdPsDoc) {
			string filename;
			if(GetSaveFilename(out filename)) {
				if(sdPsDoc != null)
					SaveDocumentAs(sdPsDoc, filename, Display.WITHOUT_QUESTION);
				else
					SaveDocumentAs(doc, filename, Alvovio.Diag.Framework.PsDoc.Display.WITHOUT_QUESTION);
				return true;
			} else
				return false;
		}
		/// <summary>
		/// Follows the same flow as SaveDocument, but writes with the SINGLE_SCAN display context.
		/// </summary>
		public static bool SaveBCSPremiereDocument(Alvovio.Diag.Framework.PsDoc.Document doc) {
			string filename;
			if(GetSaveFilename(out filename)) {
				SaveDocumentAs(doc, filename, Alvovio.Diag.Framework.PsDoc.Display.SINGLE_SCAN);
				return true;
			} else
				return false;
		}
		/// <summary>
		/// Only the Word format is offered. ShowDialog returns a nullable bool, so only an explicit
		/// true counts as accepted.
		/// </summary>
		public static bool GetSaveFilename(out string filename) {
			SaveFileDialog saveDlg = new SaveFileDialog() {
				Filter = SaveFormat.FilterString(SaveFormats.WordDoc),
				OverwritePrompt = true
			};
			if(saveDlg.ShowDialog() == true) {
				filename = saveDlg.FileName;
				return true;
			}
			filename = null;
			return false;
		}

		static void SaveDocumentAs(Alvovio.Diag.Framework.PsDoc.Document doc, string filename, Alvovio.Diag.Framework.PsDoc.Display context) {
			Alvovio.Diag.Framework.IPsWordDoc psDoc = AppUi3.Current.PsWordDoc;
			if(psDoc != null)
				psDoc.Create(doc, filename, context);
		}

		private static void SaveDocumentAs(Alvovio.Diag.Document.SdPsDoc sdPsDoc, string filename,
			Alvovio.Diag.Document.Display display) {
			if(AppUi3.Current.PsWordDoc == null)
				return;
			try {
				// The company name is stored on the document before the dialog is created, so the
				// dialog receives it together with the display and filename.
				sdPsDoc.Company = CompanyNameUI.ReadCompanyName();
				// The dialog type is loaded by name from the program's own assembly, so renaming it
				// breaks this at run time, not at build time.
				Alvovio.Help.Factory.ObjectFactory.CreateFromFile<IDialog>(
					typeof(AppUi3).Assembly.Location,
					"Alvovio.Diag.Ui.Net4.CreateWordDocVM", sdPsDoc, display, filename).ShowDialog();
			} catch(Exception ex) {
				LtMessageBox.Show(LtString.Format("CreateWordDocError_LT", ex.Message), null);
			}
		}
		public bool CanDisplayButtons {
			get {
				return CanCreateWordDocument || IsDetailReportButtonVisible;
			}
		}
		public bool CanCreateWordDocument {
			get { return _PsDoc != null && AppUi3.Current.PsWordDoc != null; }
		}
		[DependsOn("DetailReportButtonCmd")]
		public bool IsDetailReportButtonVisible {
			get { return DetailReportButtonCmd != null; }
		}
	}
}
