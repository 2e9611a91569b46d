/*
 * Shows a proactive service's document in a tab and offers Word export and a config review wizard.
 * OnLoaded picks one of two sources. When the service has an SdPsDoc row, the document is built on
 * a separate STA thread and handed to the UI thread; otherwise a PsDoc is built synchronously from
 * the product's reports. OnLoadedCompleted then hides the spinner, refreshes the computed button
 * properties and subscribes to the feature-flag event that OnUnloaded releases. Which document
 * exists sets IsPs2, which decides what CanCreateWordDocument checks.
 */
namespace Alvovio.Diag.Ui.Net3
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Markup;

	using Alvovio.Diag.Document;
	using Alvovio.Diag.Document.FlowDocUi3;
	using Alvovio.Diag.Framework;
	using Alvovio.Diag.Framework.PsDoc;
	using Alvovio.Diag.Tables;
	using Alvovio.Help;
	using Alvovio.Help.Factory;
	using Alvovio.Linq;
	using DependsOnAttribute = Alvovio.Diag.Framework.DependsOnAttribute;
	using Display = Alvovio.Diag.Framework.PsDoc.Display;
	using Globals = Alvovio.Help.Globals;

	public class ProactiveServiceTabVm : UserControlViewModel<ProactiveServiceTab>
	{
		private Framework.PsDoc.Document _PsDoc;
		private PsFlowDoc _Document;
		private IDocumentPaginatorSource _FlowDocSource;
		
		public ProactiveService ProactiveService { get; set; }
		public SdPsDoc SdPsDoc { get; private set; }

		public IDocumentPaginatorSource FlowDocSource 
		{ 
			get
			{
				return _FlowDocSource;
			}

			set
			{
				_FlowDocSource = value;
				OnPropertyChanged("FlowDocSource");
			}
		}
		
		/// <summary>
		/// Built again on every read, so it loads the wizard from the program's assembly each time; null
		/// means the config review is unavailable, and the visibility and text properties below
		/// rely on that.
		/// </summary>
		public ICommand DetailReportButtonCmd 
		{ 
			get 
			{ 
				if (!Display.ConfigReview.IsWordDoc())
				{
					return null;
				}

				if (!AppUi3.Current.IsSyvenorInternalFeaturesEnabled)
				{
					return null;
				}

				var overlay = ObjectFactory.CreateFromFile<WizardOverlayVM>(
					typeof(AppUi3).Assembly.Location,
					"Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview.ConfigReviewWizard",
					this);

				return overlay != null
					? new RelayCommand(_ => AppUi3.Current.QueueOverlay(overlay, false))
					: null;
			} 
		}
		
		public ICommand ConfigReviewCmd 
		{ 
			get 
			{ 
				// The paid-feature warning appears only when the wizard command exists, and the
				// wizard opens only if the user picks Ok_LT.
				return new RelayCommand(o => 
				{
					if (DetailReportButtonCmd != null)
					{
						if ("Ok_LT" == LtMessageBox.Show(
							"ConfigReviewPaidWarning_LT",
							null,
							"Ok_LT",
							"Cancel_LT"))
						{
							DetailReportButtonCmd.Execute(o);
						}
					}
				});
			} 
		}
		
		[DependsOn("DetailReportButtonCmd")]
		public bool IsDetailReportButtonVisible
		{
			get
			{
				return DetailReportButtonCmd != null;
			}
		}
		
		[DependsOn("DetailReportButtonCmd")]
		public string BeginConfigReviewText
		{
			get
			{
				if (DetailReportButtonCmd != null)
				{
					return "BeginConfigurationReview_LT";
				}

				return string.Empty;
			}
		}


		public bool CanCreateWordDocument
		{
			get
			{
				// Checks the document of the active path, SdPsDoc when IsPs2 and _PsDoc otherwise,
				// and also needs AppUi3.Current.PsWordDoc to be non-null.
				return IsPs2
					? SdPsDoc != null && AppUi3.Current.PsWordDoc != null
					: _PsDoc != null && AppUi3.Current.PsWordDoc != null;
			}
		}

		public bool CanDisplayButtons
		{
			get
			{
				return CanCreateWordDocument || IsDetailReportButtonVisible;
			}
		}

		public ICommand WordDocCmd 
		{ 
			get 
			{ 
				return new RelayCommand(o => 
				{
					try
					{
						// Saving happens only if the company-name dialog returns true. Any
						// exception from the dialog or the save is shown in a message box instead
						// of propagating.
						if (AskForCompanyName())
						{
							ProactiveServicesPage.SaveDocument(_PsDoc, SdPsDoc);
						}
					}
					catch (Exception e)
					{
						LtMessageBox.Show(LtString.Format("CreateWordDocError_LT", e.Message));
					}
				});
			} 
		}

		public bool IsSpinnerVisible { get; set; } 
		
		private bool AskForCompanyName()
		{
			var vm = new AskForCompanyNameVM();
			var r = vm.ShowDialog();
			// A null or false dialog result both give false.
			return r.GetValueOrDefault() && r.HasValue;
		}
				
		public ProactiveServiceTabVm(string psName)
		{
			using (var db = Globals.UserSdb.Current.OpenDb())
			{
				// If no service has this name, Init is skipped, so ProactiveService stays null and
				// the spinner flag stays false.
				var proactiveService = DbVarClass<ProactiveService>.Lookup(db, psName);
				if (proactiveService != null)
				{
					Init(proactiveService);
				}
			}
		}

		public ProactiveServiceTabVm(ProactiveService proactiveService)
		{
			Init(proactiveService);
		}

		private void Init(ProactiveService proactiveService)
		{
			this.ProactiveService = proactiveService;
			this.IsSpinnerVisible = true;
		}

		protected override void OnLoaded()
		{
			// A non-zero SdPsDocRowId selects the threaded SdPsDoc path. Zero selects a PsDoc
			// built here on the UI thread.
			if (ProactiveService.SdPsDocRowId != 0)
			{
				this.OnLoadedSdPsDoc();
			}
			else
			{
				_PsDoc = LoadPsDocument(Display.WordDoc);
				_Document = new PsFlowDoc(_PsDoc);
				this.FlowDocSource = _Document.FlowDocument;
				this.OnLoadedCompleted();
			}
		}

		private void OnLoadedSdPsDoc()
		{
			this.SdPsDoc = this.ProactiveService.GetDoc();

			Thread t = new Thread(() =>
				{
					try
					{
						// WPF objects belong to the thread that creates them. The document built
						// on this thread is therefore written to XAML and read back on the UI
						// thread, not passed across directly.
						var flowDoc = new SdPsFlowDoc(this.SdPsDoc).FlowDocument;

						var stream = new MemoryStream();
						XamlWriter.Save(flowDoc, stream);
						stream.Position = 0;

						SdFactory
						.Return<Globals.IUiProperties>()
						.InvokeUiThread(
							() =>
							{
								FlowDocSource = XamlReader.Load(stream) as FlowDocument;
								this.OnLoadedCompleted();
							},
							false);
					}
					catch (Exception)
					{
						// If building fails, the spinner is still cleared but FlowDocSource stays
						// unset.
						this.OnLoadedCompleted();
					}
				});
			// WPF elements can only be created on a single-threaded apartment thread.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}

		private void OnLoadedCompleted()
		{
			// These are computed properties with no notifying setters, so bindings are refreshed
			// here once the document state is known.
			IsSpinnerVisible = false;
			OnPropertyChanged("IsSpinnerVisible");
			OnPropertyChanged("CanDisplayButtons");
			OnPropertyChanged("CanCreateWordDocument");
			OnPropertyChanged("IsDetailReportButtonVisible");
			OnPropertyChanged("IsDetailReportButtonEnabled");
			AppUi3.Current.IsSyvenorInternalFeaturesEnabledChanged += IsSyvenorInternalFeaturesEnabledChanged;
		}

		protected override void OnUnloaded()
		{
			AppUi3.Current.IsSyvenorInternalFeaturesEnabledChanged -= IsSyvenorInternalFeaturesEnabledChanged;
		}

		/// <summary>
		/// Notifies for DetailReportButtonCmd, whose getter reads the feature flag that just
		/// changed.
		/// </summary>
		private void IsSyvenorInternalFeaturesEnabledChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("DetailReportButtonCmd");
		}

		public Framework.PsDoc.Document LoadPsDocument(Display context = Display.WordDoc)
		{
			var psReports = new PsReports(App.Current.Sdb);
			psReports.Load(this.ProactiveService.Product);
			return LoadPsDocument(psReports, context);
		}

		internal Framework.PsDoc.Document LoadPsDocument(PsReports psReports, Display context)
		{
			var psDoc = new Framework.PsDoc.Document();

			// Null is returned when the reports cannot produce a document. Otherwise the title
			// pair depends on whether the context is the config review Word document.
			if (!psDoc.CreateFrom(psReports, context))
			{
				return null;
			}
			
			if (Display.ConfigReview.IsWordDoc(context))
			{
				psDoc.Title = ProactiveService.UiStrings.CrWordDocTitle;
				psDoc.ShortTitle = ProactiveService.UiStrings.CrWordDocShortTitle;
			}
			else
			{
				psDoc.Title = ProactiveService.UiStrings.PoWordDocTitle;
				psDoc.ShortTitle = ProactiveService.UiStrings.PoWordDocShortTitle;
			}

			return psDoc;
		}

		private bool IsPs2 { get { return this.SdPsDoc != null; } }
	}
}
