using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.IO;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win.SMR;
using System.Collections.ObjectModel;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Smr;
using Alvovio.Help;



using Path = System.IO.Path;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	public class SMRUiScanViewModel : UserControlViewModel<SMRUiScan>
	{
		private ISMRHomeViewModel _ISMRHomeViewModel;

		protected SMRHomePageButton SMRHomePageButton { get; private set; }

		[Localize]
		public ObservableCollection<SmrItem> SmrItemList { get; private set; }

		public virtual bool IsDisplayedDefintions { get { return true; } }
		public virtual bool IsVisibleCopyButton { get { return true; } }
		public LtString RemoveButtonText { get; set; }
		public virtual bool IsVisibleRemoveButton { get { return true; } }

		#region Buttons Enabled
		/// <summary>
		/// True once any listed item is selected; it is false when the list is null or empty. The
		/// Copy and Remove buttons bind to it, so it must be re-raised after the selection changes.
		/// </summary>
		public bool AreAnyItemsChecked
		{
			get
			{
				if (SmrItemList != null)
				{
					foreach (SmrItem smrFile in SmrItemList)
					{
						if (smrFile.IsSelected)
							return true;
					}
				}
				return false;
			}
		}

		#endregion

		public bool IsCheckboxDisplayed { get { return true; } }
		public LtString DefStatus { get; set; }


		// iso text
		#region Added Strings

		public string SMRDllVersion => Alvovio.Diag.Smr.GetSmrVersion.SmrDllVersion;
		public LtString ScanCompletedStr { get; set; }
		public LtString FilterDisplayStr { get; set; }
		public LtString DefinitionsStr { get; set; }
		public LtString SMRVersionStr { get; set; }
		public LtString RiskStr { get; set; }
		public LtString TypeStr { get; set; }
		public LtString StatusStr { get; set; }
		public LtString RecommendationStr { get; set; }
		public LtString CopyFilesStr { get; set; }
		public LtString DoneStr { get; set; }



		#endregion
		protected SMRUiScanViewModel()
		{
			Init();
		}

		public SMRUiScanViewModel(ISMRHomeViewModel iSMRHomeViewModel, SMRHomePageButton sMRHomePageButton )
		{
			Init();
			_ISMRHomeViewModel = iSMRHomeViewModel;
			this.SMRHomePageButton = sMRHomePageButton;
			SmrItemList = new ObservableCollection<SmrItem>();
			GetSmrVersion.CollectSmrDllVersion();
			this.Created += SMRUiScanViewModel_Created;
		}

		void Init()
		{
			this.ScanCompletedStr = (LtString)"ScanCompleted_LT";
			this.FilterDisplayStr = (LtString)"FilterDisplay_LT";
			this.DefinitionsStr = (LtString)"Definitions_LT";
			this.SMRVersionStr = (LtString)"SMRVersion_LT";
			this.RiskStr = (LtString)"Risk_LT";
			this.TypeStr = (LtString)"Type_LT";
			this.StatusStr = (LtString)"Status_LT";
			this.RecommendationStr = (LtString)"Recommendation_LT";
			this.CopyFilesStr = (LtString)"CopyFiles_LT";
			this.DoneStr = (LtString)"Done_LT";
			this.RemoveButtonText = (LtString)"Remove_LT";
		}


		void SMRUiScanViewModel_Created(object sender, object eventArgs)
		{
			DisplayList();
		}
		
		/// <summary>
		/// Display the list of SMR items
		/// </summary>
		void DisplayList()
		{
			// Duplicate SPE data is cleared before the list is rebuilt from DisplayList, so each
			// rebuild starts without repeated entries.
			SmrScanBase.ClearDuplicateSPEDataOnDisplay();
			this.DefStatus = SpeStatus.DefStatusTypeSingleWord(SMRHomePageButton.SmrScan.Smr.DefStatus);

			// Clear the items and rebuild the list
			SmrItemList = new ObservableCollection<SmrItem>(SMRHomePageButton.DisplayList);
			UpdateIsoText();
			OnPropertyChanged("SmrItemList");
		}

		#region SetControlSelectedObject

		/// <summary>
		/// Close the SMR Page
		/// </summary>
		public void Close()
		{
			_ISMRHomeViewModel.ExitHome(FinalResultType.Exit);
		}

		#endregion

		public void Exit(FinalResultType finalResult )
		{
			this._ISMRHomeViewModel.ExitHome(finalResult);
		}

		/// <summary>
		///  Click on Command Definitions Button, Display Reputation, release and system defintions
		/// </summary>
		public void DefinitionClick()
		{
			// get the def info to be displayed.
			StringBuilder builder = new StringBuilder();
			SmrDefinitions reputationDefs = null;

			String iso = App.Current.Iso;
			LtStringEx ltString = null;
			using (DbLang dbLang = App.Current.OpenDbLang())
			{
				try
				{
					// If GetDefinitions or formatting its date throws, the builder stays empty and
					// the NoScanDefs text is shown in its place. The finally block disposes the
					// definitions object whether or not the read succeeded.
					reputationDefs = SMRHomePageButton.SmrScan.Smr.GetDefinitions("");
					DateTime tmpDateTime = reputationDefs.BuildDate;
					ltString = new LtStringEx("ScanDefs_LT", new object[] { reputationDefs.BuildDate.ToShortDateString(), reputationDefs.SequenceNumber.ToString() });

					ltString.SetTranslation(iso, dbLang, DbLang.Ignore.None);
					builder.AppendLine(ltString.Text);
					builder.AppendLine("");
				}
				catch (Exception)
				{

				}
				finally
				{
					if (reputationDefs != null)
						reputationDefs.Dispose();
				}

				// An empty builder here means the reputation definitions could not be read.
				if (builder.Length == 0)
				{
					ltString = new LtStringEx("NoScanDefs_LT");

					ltString.SetTranslation(iso, dbLang, DbLang.Ignore.None);
					builder.AppendLine(ltString.Text);
				}
				switch (SMRHomePageButton.SmrScan.Smr.DefStatus)
				{
				  
					case Alvovio.Diag.Framework.Win.SMR.Smr.DefStatusType.BaseDefs:
						ltString = new LtStringEx("DefaultDefs_LT");
						break;
					case Alvovio.Diag.Framework.Win.SMR.Smr.DefStatusType.CurrentDefs:
					// OtherDefs is reported with the same text as CurrentDefs; any status not
					// listed falls to the download-error text.
					case Alvovio.Diag.Framework.Win.SMR.Smr.DefStatusType.OtherDefs:
						ltString = new LtStringEx("CurrentDefs_LT"); // scan defs
						break;
					default:
						ltString = new LtStringEx("DefsDlError_LT"); // unable to detect definitions
						break;				
				}
				
				ltString.SetTranslation(iso, dbLang, DbLang.Ignore.None);

				builder.AppendLine( ltString.Text );
				builder.AppendLine("");
				ltString = new LtStringEx("NotProdDefs_LT"); // not production definitions
				ltString.SetTranslation(iso, dbLang, DbLang.Ignore.None);

				builder.AppendLine( ltString.Text );

				ltString = new LtStringEx("SyvenorSpeDefs_LT");
				ltString.SetTranslation(iso, dbLang, DbLang.Ignore.None);

				SdMessageBox.Show(builder.ToString(), ltString.Text);
			}
		}

		/// <summary>
		/// Display the filter dialog
		/// </summary>
		public void FilterClick()
		{
			var filterVm = new SMRUiFilterViewModel(SMRHomePageButton.SmrItemFilters, false);
			var returResult = filterVm.ShowDialog();
			// The list is rebuilt only when the filter dialog returns true. Cancelling leaves the
			// current display unchanged.
			if (returResult == true)
			{
				DisplayList();
			}
			return;
		}

		/// <summary>
		/// A display risk Group All check box has been clicked
		/// </summary>
		public void AllRiskCheckClicked(bool isChecked)
		{
			foreach (SmrItem smrFile in SmrItemList)
			{
				smrFile.IsSelected = isChecked;
			}
			SmrItemCheck();
		}

		/// <summary>
		/// One of the Display Group check boxes have been toggled, enable or disable Copy and Remove buttons
		/// </summary>
		public void SmrItemCheck()
		{
			// Raises the change notification for the computed property so the bound buttons
			// re-evaluate their enabled state.
			OnPropertyChanged("AreAnyItemsChecked");
		}

		/// <summary>
		/// Save the checked files to a specified directory.
		/// </summary>
		public void ButtonCopy()
		{
			// show folder browser to get target folder
			string targetFolder = SdFolderBrowserDialog.ShowDialog(LtStringEx.Translate("SelectFolder_LT", null, null), null);

			// ToTargetFolder button clicked. If new folder was created then check if  copy directory has sufficient  space  for copying selected files.
			if (!String.IsNullOrEmpty(targetFolder) && Alvovio.Diag.Framework.Win.SdPath.CreateDirPath(targetFolder))
			{
				// save lst file and copy selected files to target folder
				var saveIt = new CopyFiles();
				// The copy runs only when a folder was chosen and CreateDirPath succeeded. Which
				// items get copied is decided inside CopyItems from the full SmrItemList.
				var copyItems = saveIt.CopyItems(targetFolder, SmrItemList, Alvovio.Diag.Reporting.UiActionCopy.CopyType.SmrItems);

				var copyResultVM = new CopyResultVM(copyItems);
				copyResultVM.ShowDialog();
			}
		}

		// check if we can copy the files in a directory to the local box.
		bool CanCopy(Alvovio.Diag.Framework.Win.SMR.ProgramType programType)
		{
			if ((programType == Alvovio.Diag.Framework.Win.SMR.ProgramType.QuarantinedFile) ||
				(programType == Alvovio.Diag.Framework.Win.SMR.ProgramType.MicrosoftFix) ||
				(programType == Alvovio.Diag.Framework.Win.SMR.ProgramType.Whitelisted))
				return false;

			return true;
		}

		/// <summary>
		///  Action on the clean / remove files button
		/// </summary>
		public virtual void ButtonRemove()
		{
			//remove risky items
			bool cantRepair = false;
			bool canRepair = false;

			StringBuilder builder = new StringBuilder();
			foreach (SmrItem selected in SmrItemList)
			{
				if (selected.IsSelected)
				{
					// A selected item whose disposition is UnableToRepair or Whitelisted cannot be
					// repaired. Its name is gathered for the message, and every other selected
					// item is marked for remediation.
					if (((SpeSmrItem)selected).SmrProgram.Disposition == Alvovio.Diag.Framework.Win.SMR.ProgramDisposition.UnableToRepair ||
						((SpeSmrItem)selected).SmrProgram.Disposition == Alvovio.Diag.Framework.Win.SMR.ProgramDisposition.Whitelisted)
					{
						cantRepair = true;
						builder.AppendDelimited(selected.Name, ", ");
					}
					else
					{
						canRepair = true;
						((SpeSmrItem)selected).SmrProgram.Action = Alvovio.Diag.Framework.Win.SMR.SmrAction.Remediate;
					}
				}
				else // an item unselected after an earlier declined removal keeps no action
					((SpeSmrItem)selected).SmrProgram.Action = Alvovio.Diag.Framework.Win.SMR.SmrAction.NoChange;
			}

			// disallow
			if (cantRepair && !canRepair)
			{
				LtMessageBox.Show(LtString.Format("CantRepair_LT", Environment.NewLine, builder.ToString()));
				return;
			} // ask
			else if (cantRepair && canRepair)
			{
				if (LtMessageBox.Show(LtString.Format("CanCantRepair_LT", Environment.NewLine, builder.ToString()), "RemoveRisks_LT",
							System.Windows.Forms.MessageBoxButtons.YesNo) ==
					System.Windows.Forms.DialogResult.No)
					return;
			}

			// reboot
			if (LtMessageBox.Show(LtString.Format("RebootToRemove_LT", Environment.NewLine), "RemoveRisks_LT", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
			{
				//save programs for possible undo later
				SaveHistory();

				int cnt = 0;
				foreach (SmrItem selected in SmrItemList)
				{
					if (selected.IsSelected)
					{
						if (((SpeSmrItem) selected).SmrProgram.Disposition != Alvovio.Diag.Framework.Win.SMR.ProgramDisposition.UnableToRepair &&
							((SpeSmrItem)selected).SmrProgram.Disposition != Alvovio.Diag.Framework.Win.SMR.ProgramDisposition.Whitelisted)
						{
							((SpeSmrItem)selected).SmrProgram.Action = Alvovio.Diag.Framework.Win.SMR.SmrAction.Remediate;
							cnt++;
						}
					}
				}


				// remove items
				SMRHomePageButton.SmrScan.Smr.RemovePrograms(SMRHomePageButton.SmrScan.SmrProgramList);

				// items need to be removed during the next reboot, so setup schedule reboot.
				AppUi.Current.EnableReboot(AppUi.RebootType.RebootRemove, false);

				_ISMRHomeViewModel.ExitHome(FinalResultType.Reboot | FinalResultType.Modified);
			}
		}

		void SaveHistory()
		{
			// set action to save, collect programs to be saved
			int cnt = 0;
			// The file name records the number of selected items, including those that cannot be
			// repaired.
			foreach (SmrItem selected in SmrItemList)
			{
				if (selected.IsSelected)
				{
					((SpeSmrItem)selected).SmrProgram.Action = SmrAction.Save;
					cnt++;
				}
			}

			// save the programs
			SMRHomePageButton.SmrScan.Smr.SaveUndoInfo(SMRHomePageButton.SmrScan.SmrProgramList, GetHistoryFile(cnt));
		}

		/// <summary>
		/// Create the path of the history file
		/// </summary>
		string GetHistoryFile(int saveCnt)
		{
			// Returns an empty path after telling the user when the history folder cannot be
			// created. SaveUndoInfo then still receives that empty string.
			string historyDir = GlobalSmr.GetSpeHistoryFolder();
			if (Alvovio.Diag.Framework.Win.SdPath.CreateDirPath(historyDir))
			{
				// create history file name
				var regionalTime = DateTime.Now;

				// The name has the form remediate_<date>_<time>_r<count>.dat. For example, date
				// 3/4/2024, time 5:06 PM and count 2 give remediate_3_4_2024_5_06_PM_r2.dat. The
				// date and time follow the current culture's short formats.
				return Path.Combine(historyDir, String.Format("remediate_{0}_{1}_r{2}.dat", ConvertTimeStr(regionalTime.ToShortDateString()), ConvertTimeStr(regionalTime.ToShortTimeString()), saveCnt));
				
			}
			else
				LtMessageBox.Show(LtString.Format("UnableToCreateDir_LT", historyDir));

			return String.Empty;
		}

		/// <summary>
		/// Replaces slash, colon and space with underscores so culture-formatted date and time text
		/// can be used in a file name. Other characters a culture may produce are kept as they are.
		/// </summary>
		string ConvertTimeStr(string str)
		{
			var builder = new StringBuilder(str);
			builder.Replace('/', '_');
			builder.Replace(':', '_');
			builder.Replace(' ', '_');
			return builder.ToString();
			
		
		}

		#region CopyItem

		struct CopyItem
		{
			public string Name;
			public string FilePath;
			public long ByteLength;
			public CopyItem(string name, string filePath, long byteLength)
			{
				Name = name;
				FilePath = filePath;
				ByteLength = byteLength;
			}
		}

		#endregion
	}
}
