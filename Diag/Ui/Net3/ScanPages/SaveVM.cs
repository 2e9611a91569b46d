/*
 * Backs the save page at the end of a scan, offering to save the collected report to a folder and,
 * through a second button, to upload it to a support case. OnLoaded and UpdateCase fill the file
 * name, the default folder and the stored customer info, and a UI-mode listener switches to the
 * consumer button set. Save copies the temporary report through a SavingViewModel dialog to a name
 * built from the case number, sending a save in the default folder to the public desktop when one
 * exists. Upload either goes back to a preceding attach-to-case page, opens the overlay's upload
 * view, or shows a modal upload window. A successful save or upload calls CloseSelf, which
 * advances the wizard or closes the hosting overlay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Smr;
using Alvovio.Help.UI;
using Alvovio.Help;
using UiNames = Alvovio.Help.UiNames;
using Db = Alvovio.Diag.Framework.Db;

using Globals = Alvovio.Help.Globals;
using Path = System.IO.Path;
using SymHelp = Alvovio.Diag.BrileRo;
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	[Localize]
	public class SaveVM : ScanStepPageVM<Save>
	{
		/// <summary>
		/// Starts true; SaveStep calls Hide when it places this page behind the attach-to-case
		/// page.
		/// </summary>
		private bool _IsVisible = true;
		/// <summary>
		/// Folder taken from DefaultSaveFolder in InitFields; Save compares against it to decide
		/// whether to store a new default and whether to redirect to the public desktop.
		/// </summary>
		private string _DefaultSaveDirectory;
		private readonly ButtonItem[] _Buttons;
		private readonly ButtonItem[] _ButtonsConsumer;
		private bool _IsConsumerMode;
		private string _FileName;
		private string _SaveDirectory;
		private string _UploadButtonName = "OpenOrUpdateASupportCase_LT";
		private CustomerInfo _CustomerInfo;
		private string _LogDuration;

		public SaveVM(bool isIeInstalled = false)
		{
			var saveButton = new ButtonItem
			{
				Label = "Save_LT",
				Command = new RelayCommand(o => Save())
			};

			// With isIeInstalled true only Save is offered; SaveStep passes true when building the
			// attach-to-case page throws TargetInvocationException.
			if (isIeInstalled)
			{
				_Buttons = new[] { saveButton};
			}
			else
			{
				_Buttons = new[]
				{
					saveButton,
					new ButtonItem
					{
						Label = "OpenOrUpdateASupportCase_LT",
						Command = new RelayCommand(o => Upload())
					}
				};
			}
			// Shares the same Save button object and always includes an upload button.
			_ButtonsConsumer = new[]
				{
					saveButton,
					new ButtonItem
					{
						Label = "SaveSend_LT",
						Command = new RelayCommand(o => Upload())
					}
				};
		}

		/// <summary>
		/// Used if this Save page is used with ScanOverlayVM, as the "Schedule" solution does,
		/// instead of the Save UserControl within the wizard.
		/// </summary>
		public IOverlayViewModel Overlay { get; set; }

		public override bool IsVisible
		{
			get { return _IsVisible; }
		}

		public override void Hide()
		{
			_IsVisible = false;
		}

		public override void Show()
		{
			_IsVisible = true;
		}

		/// <summary>
		/// Re-read when IsConsumerMode changes, so the bound button row switches sets.
		/// </summary>
		[DependsOn("IsConsumerMode")]
		public override IEnumerable<ButtonItem> AddButtons
		{
			get
			{
				if (!IsConsumerMode)
				{
					return _Buttons;
				}
				else
				{
					return _ButtonsConsumer;
				}
			}
		}

		public override bool IsBackAllowed
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Next stays disabled; this page's buttons move on through CloseSelf on success.
		/// </summary>
		public override bool IsNextAllowed
		{
			get
			{
				return false;
			}
		}

		public bool IsConsumerMode
		{
			get { return _IsConsumerMode; }
			set
			{
				_IsConsumerMode = value;
				OnPropertyChanged("IsConsumerMode");
				// ScanDialog is null when an overlay hosts the page, so the refresh is skipped
				// there.
				if (ScanDialog != null)
				{
					ScanDialog.RefreshUi();
				}
			}
		}

		public string FileName
		{
			get { return _FileName; }
			set
			{
				_FileName = value;
				OnPropertyChanged("FileName");
			}
		}

		public string SaveDirectory
		{
			get { return _SaveDirectory; }
			set
			{
				_SaveDirectory = value;
				OnPropertyChanged("SaveDirectory");
			}
		}

		public CustomerInfo CustomerInfo
		{
			get { return _CustomerInfo; }
		}

		public bool ShowButtonsInPage { get; set; }

		public string LogDuration
		{
			get { return _LogDuration; }
			set
			{
				_LogDuration = value;
				OnPropertyChanged("LogDuration");
			}
		}

		void Save()
		{
			if (EnoughDataCollectedForSave())
			{
				// Only store the default folder in case user changes save directory location
				if (SaveDirectory != _DefaultSaveDirectory)
				{
					SymHelp.DefaultSaveFolder = SaveDirectory;
				}

				try
				{
					var savingVM = new SavingViewModel();
					savingVM.SourceFile = App.Current.Sdb.FileNameInTemp;

					// Check if public desktop can be found
					// If found use save to Public desktop instead of Default
					SaveDirectory = (SaveDirectory == _DefaultSaveDirectory ? GetPublicDesktopPath() : null) ?? SaveDirectory;
					// Example: case number 12345 and file Report.sdbz give CBU_12345_Report.sdbz
					// in the chosen folder.
					savingVM.DestFile = Path.Combine(SaveDirectory, string.Format("CBU_{0}_{1}"
										,GetCaseNumber()
										,FileName));
					savingVM.CustomerInfo = CustomerInfo;
					savingVM.ShowDialog();
					// A canceled save leaves the page open so the user can try again.
					if (!savingVM.WasCanceled)
					{
						CloseSelf();
					}
				}
				catch (ArgumentException)
				{
					// ArgumentException, and ArgumentNullException as a subclass, end up here, for
					// example when Path.Combine gets invalid path characters or a null folder.
					LtMessageBox.Show("SaveToInvalidPath_LT", UiNames.ThisApp);
				}
				catch (Exception)
				{
					LtMessageBox.Show("NotifyFileUpload_LT", UiNames.ThisApp);
				}
			}
		}

		static internal bool NonSelfHelpScansHaveRun()
		{
			// A completed LP scan counts without opening the database; otherwise the number of
			// non-self-help scans recorded there decides.
			if (ThreatScanSettings.Current.ScanLPCompleted)
			{
				return true;
			}

			using (Db db = App.Current.Sdb.OpenDb())
			{
				return SdProdScan.NonSelfHelpScans(db) > 0;
			}
		}

		/// <summary>
		/// Returns true on every path; the scan query runs only when no wizard dialog is attached.
		/// </summary>
		bool EnoughDataCollectedForSave()
		{
			if (ScanDialog != null)
			{
				return true;
			}
			NonSelfHelpScansHaveRun();
			return true;
		}

		public string UploadButtonName
		{
			get { return _UploadButtonName; }
			set
			{
				_UploadButtonName = value;
				OnPropertyChanged("UploadButtonName");
			}
		}

		internal void UpdateCase()
		{
			InitFields();
			// In consumer mode only the fields are refreshed; the upload runs only in the other
			// modes.
			if (!IsConsumerMode)
			{
				Upload();
			}
		}

		void Upload()
		{
			if (ScanDialog != null)
			{
				// When the attach-to-case page comes before this one, upload means going back to
				// it and hiding this page again.
				if (ScanDialog.PreviousVisiblePage is AttachToCaseVM)
				{
					ScanDialog.MovePrevious();
					Hide();
					return;
				}
			}

			if (EnoughDataCollectedForSave())
			{
				var saveOverlay = Overlay as SaveOverlayVM;
				// An overlay of type SaveOverlayVM gets the customer info written to the database
				// before it shows its upload view; otherwise a modal window receives the report
				// path and customer info.
				if (saveOverlay != null)
				{
					using (Db db = App.Current.Sdb.OpenDb())
					{
						CustomerInfo.Write(db);
					}
					saveOverlay.ShowSfdcUpload();
				}
				else
				{
					var result = new SfdcUploadWindowVM(Path.Combine(SaveDirectory, FileName), CustomerInfo, false).ShowDialog();
					// Reloaded after the window closes, whatever the result, so edits made there
					// show here; only a true result closes this page.
					LoadCustomerInfo();
					if (result == true)
					{
						CloseSelf();
					}
				}
			}
		}
		public ICommand BrowseCmd
		{
			get
			{
				return new RelayCommand(o =>
					{
						string result = SdFolderBrowserDialog.ShowDialog(null, SaveDirectory);
						// A null or empty result keeps the current folder.
						if (!string.IsNullOrEmpty(result))
						{
							SaveDirectory = result;
						}
					}
				);
			}
		}

		public ICommand LocateCmd
		{
			get
			{
				return new RelayCommand(o =>
					{
						// Tries to select the saved file first; if the file is missing or Locate
						// returns false, it opens the folder instead.
						if (Directory.Exists(SaveDirectory))
						{
							var result = Path.Combine(SaveDirectory, FileName);
							if (File.Exists(result) && Locate(result))
							{
								return;
							}

							Locate(SaveDirectory);
						}
						else
						{
							LtMessageBox.Show(LtString.Format("{1}\n{2}", "FolderDoesNotExist_LT", SaveDirectory));
						}
					}
				);
			}
		}

		bool Locate(string location)
		{
			try
			{
				// The inner catch reports a failed ShowInExplorer and still returns true, so false
				// comes only if showing that message throws.
				try
				{
					FileSystem.ShowInExplorer(location, SystemView.Details);
				}
				catch
				{
					LtMessageBox.Show(LtString.Format("{1}\n{2}", "CantOpenFolder_LT", SaveDirectory));
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		protected override void OnLoaded()
		{
			InitFields();

			// Called once directly to set IsConsumerMode from the current mode before listening
			// for changes; OnUnloaded removes the handler.
			UiModeChanged(this, null);
			UiProperties.Current.PropertyChanged += UiModeChanged;

			if (IsConsumerMode)
			{
				// Log duration is read once per load and only in consumer mode.
				_LogDuration = GetCollectedLogDuration();
				OnPropertyChanged("LogDuration");
			}

		}

		void InitFields()
		{
			try
			{
				// If the app cannot supply a name, Report.sdbz is used.
				FileName = App.Current.GetSaveFilename();
			}
			catch
			{
				FileName = "Report.sdbz";
			}
			// Both are reset on every load, so a folder picked before an earlier load is replaced
			// by the default.
			SaveDirectory = _DefaultSaveDirectory = SymHelp.DefaultSaveFolder;
			LoadCustomerInfo();
			// With auto support disabled, the upload button in the two-button set is renamed
			// SaveSend_LT; the change stays on the shared array.
			if (_Buttons.Length > 1 && AutoSupport.IsAutoSupportEnabled() == AutoSupport.Status.Disabled)
			{
				// Index 1 exists only when the two-button set was built; with one button this is
				// skipped.
				_Buttons[1].Label = "SaveSend_LT";
			}
		}

		protected override void OnUnloaded()
		{
			if (UiProperties.Current != null)
			{
				UiProperties.Current.PropertyChanged -= UiModeChanged;
			}
		}

		void UiModeChanged(object sender, PropertyChangedEventArgs e)
		{
			if (UiProperties.Current != null)
			{
				// Any UiProperties change re-evaluates the mode; the setter notifies and refreshes
				// the dialog even when the value is the same.
				IsConsumerMode = (UiProperties.Current.UiProductDisplayMode == ProductBrand.Consumer);
			}
		}

		void LoadCustomerInfo()
		{
			try
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					// On any failure the previous _CustomerInfo stays and no notification is
					// raised.
					_CustomerInfo = CustomerInfo.Lookup(db);
				}
				OnPropertyChanged("CustomerInfo");
			}
			catch
			{
				// just in case everything fails.
			}
		}

		void CloseSelf()
		{
			// In the wizard this moves to the next page; in an overlay that is a ViewModel the
			// overlay is closed; otherwise nothing happens.
			if (ScanDialog != null)
			{
				ScanDialog.MoveNext();
			}
			else if (Overlay != null)
			{
				var viewModel = Overlay as ViewModel;
				if (viewModel != null)
				{
					ViewModel.Close(viewModel);
				}
			}
		}

		/// <summary>
		/// Return public destop path.
		/// Returns null if the path does not exists
		/// </summary>
		string GetPublicDesktopPath()
		{
			string parent = null;
			try
			{
				parent = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				// Example: C:\Users\X\Desktop goes up two levels to C:\Users and becomes
				// C:\Users\Public\Desktop, or C:\Users\All Users\Desktop when Public is missing.
				parent = Path.GetDirectoryName(Path.GetDirectoryName(parent));
				parent = Path.Combine(parent, "Public");
				if (!Directory.Exists(parent))
				{
					parent = Path.Combine(Path.GetDirectoryName(parent), "All Users");
				}
				parent = Path.Combine(parent, "Desktop");
			}
			catch (Exception) { }
			// Any exception or missing folder yields null, and Directory.Exists returns false for
			// a null path.
			return Directory.Exists(parent) ? parent : null;
		}

		string GetCollectedLogDuration()
		{
			Int64 logDuration = 0;
			try
			{
				using (Db db = Globals.UserSdb.Current.OpenDb())
				{
					// Stored in milliseconds, and only the minutes and seconds parts are shown:
					// 125000 ms gives 2 and 5.
					logDuration = SdVar.Get<Int64>(db, "LogDuration", SdVarTbl.VarType.Var);
					TimeSpan logSpan = TimeSpan.FromMilliseconds(logDuration);
					return LtString.Format("LogDuration_LT", logSpan.Minutes, logSpan.Seconds);
				}
			}
			catch
			{
				// Any failure to open or read the value gives this text instead.
				return "ErrorCollecting_LT";
			}
		}

		string GetCaseNumber()
		{
			// Stays 0000 only if the lookup throws; opening the database is outside the try.
			string caseNumber = "0000";
			using (Db db = Globals.UserSdb.Current.OpenDb())
			{
				try
				{
					caseNumber = SdVar.Get<string>(db, "CaseNumber", SdVarTbl.VarType.File);
				}
				catch (Exception) { }
			}

			return caseNumber;
		}
	}
}
