/*
 * Abstract view model for the extended SMR list control. Subclasses supply the item list and the
 * filter action. On Loaded it builds the button row once, and if the view is visible it shows the
 * list and sets the buttons' enabled state. Checking items calls SmrItemCheck, which gives every
 * button the same enabled flag: true while any item is checked. Copying hands the whole list to
 * CopyFiles for a folder the user chooses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using static Alvovio.Diag.Reporting.UiActionCopy;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework.Errors;

using SdPath = Alvovio.Diag.Framework.Win.SdPath;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	public abstract class SMRUiScanExVM : UserControlViewModel<SMRUiScanEx>
	{
		/// <summary>
		/// A true isLoadedEvent lets a subclass return a list it built before. False asks for a
		/// rebuild.
		/// </summary>
		protected abstract List<SmrItem> CreateDisplayList(bool isLoadedEvent);
		public abstract void FilterClick(object sender, EventArgs e);

		protected IsVisibleCmdType IsVisibleCmd { get; set; }
		protected SmrItemFilters SmrItemFilters { get; set; }

		public virtual bool IsVisibleDefinitions
		{
			get { return false; }
		}
		public virtual bool IsVisibleCopyButton
		{
			get { return false; }
		}
		public virtual bool IsVisibleCancelButton
		{
			get { return false; }
		}
		public virtual bool IsVisibleRemoveButton
		{
			get { return false; }
		}
        public virtual bool IsDisplayedDefintions
        {
            get { return false; }
        }

		[Localize]
		public ObservableCollection<SmrItem> SmrItemList { get; private set; }
		public bool IsSmrItemListDisplayed
		{
			// SmrItemList is null until DisplaySmrItemList first runs, so this may be read only
			// after that.
			get { return (SmrItemList.Count > 0); }
		}
		[Localize]
		public List<MapHeaderProperty> MapHeaderProperties { get; private set; }
		public bool IsCheckboxDisplayed
		{
			// The check-box column is needed only when a copy or remove action can use the checked
			// items.
			get { return (IsVisibleCopyButton || IsVisibleRemoveButton); }
		}

		public bool AreAnyItemsChecked
		{
			get
			{
				if (SmrItemList != null)
				{
					foreach (SmrItem item in SmrItemList)
					{
						if (item.IsSelected)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		[Localize]
		public ObservableCollection<ScanExButton> ButtonList { get; set; }
        public LtString DefinitionsStr { get; set; }
        public LtString ToolTipStr { get; set; }
		public LtString NoFilesPresentStr { get; set; }

		public SMRUiScanExVM(SMRUiScanEx SMRUiScanEx) : base(SMRUiScanEx)
        {
            DefinitionsStr = (LtString)"Definitions_LT";
            ToolTipStr = (LtString)"ClickForMoreInformation_LT";
			NoFilesPresentStr = (LtString)"NoFilesMatchFilter_LT";

            // The list and the buttons are built on Loaded, not here, because both need the view
            // and the subclass state to be ready.
            Loaded += SMRUiScanExVM_Loaded;
            SmrItemFilters = new SmrItemFilters();
			MapHeaderProperties = new List<MapHeaderProperty>();
		}

		void SMRUiScanExVM_Loaded(object sender, object eventArgs)
		{
			(eventArgs as RoutedEventArgs).Handled = true;

			AddButtons();
			// A hidden view gets its buttons but no list. Elsewhere, DisplaySmrItemList and
			// SmrItemCheck must then be called before the list appears.
			if (View.Visibility == Visibility.Visible)
			{
				DisplaySmrItemList(true);
				SmrItemCheck();
			}
		}

		private void AddButtons()
		{
			// The null check keeps a later Loaded from adding the buttons twice.
			if (ButtonList == null)
			{
				ButtonList = new ObservableCollection<ScanExButton>();
				ButtonList.Add(new ScanExButtonFilter(FilterClick));
				ButtonList.Add(new ScanExButtonInsight(InsightClicked));
				// The copy button is decided once, by IsVisibleCopyButton at the first Loaded.
				if (IsVisibleCopyButton)
				{
					ButtonList.Add(new ScanExButtonCopy(ButtonCopy));
				}
                UpdateIsoText();
				OnPropertyChanged("ButtonList");
			}
		}

		internal void DisplaySmrItemList(bool isLoadedEvent)
		{
			SmrItemList = new ObservableCollection<SmrItem>(CreateDisplayList(isLoadedEvent));
			// Without a running application, the localized text is left as it is. The list is
			// still published.
			if (App.Current != null)
			{
				UpdateIsoText();
			}
			OnPropertyChanged("SmrItemList");
			OnPropertyChanged("IsSmrItemListDisplayed");
		}

		protected void CreateHeader()
		{
		}

		public void AllRiskCheckClicked(bool isChecked)
		{
			foreach (SmrItem item in SmrItemList)
			{
				item.IsSelected = isChecked;
			}
			SmrItemCheck();
		}

		public void SmrItemCheck()
		{
			bool isChecked = AreAnyItemsChecked;
			// Filter and insight are included, so with nothing checked every button in the row
			// gets false. ButtonList must exist, which AddButtons ensures on Loaded.
			foreach (ScanExButton button in ButtonList)
			{
				button.SetEnabled(isChecked);
			}
		}

		public void ButtonCopy(object sender, EventArgs e)
		{
			LtString copyStr = null;
			// The prompt is translated into the current language. The language database is closed
			// before the folder dialog opens.
			using (DbLang dbLang = App.Current.OpenDbLang(TranslationContext.Default))
			{
				copyStr = new LtString("SelectFolderCopiedTo_LT", App.Current.Iso, dbLang);
			}

			string copyDestFolder = SdFolderBrowserDialog.ShowDialog(copyStr.Text, null);
			// Copying starts only if a folder was chosen and CreateDirPath returns true for it.
			if (!string.IsNullOrEmpty(copyDestFolder) && SdPath.CreateDirPath(copyDestFolder))
			{
				CopyFiles copyFiles = new CopyFiles();
				// The full SmrItemList is passed to CopyItems, checked or not.
				new CopyResultVM(copyFiles.CopyItems(copyDestFolder, SmrItemList, CopyType.Remove)).ShowDialog();
			}
		}

		public void InsightClicked(object sender, EventArgs e)
		{
			new InsightScanVM(SmrItemList).ShowDialog();
		}

		private void ListViewColumnHeaderClickedHandler()
		{
		}

		/// <summary>
		/// Stored in IsVisibleCmd. None and Copy are its only values.
		/// </summary>
		public enum IsVisibleCmdType : int
		{
			None,
			Copy
		}
	}
}
