using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag;
using static Alvovio.Diag.Ui.WizardButton;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	public class CaseNumberStep : ScanStep
	{

		public CaseNumberStep(ScanOverlayVM dialog)
			: base(dialog)
		{
			Title = "CustomerInformation_LT";
			AddPage(new CaseNumberVM(this));
		}

		/// <summary>
		/// Assumes every page of this step is a CaseNumberVM.
		/// </summary>
		internal void Show()
		{
			foreach (IWizardPage vm in Pages)
			{
				(vm as CaseNumberVM).Show();
			}
		}
	}

	[Alvovio.Diag.Framework.Language.Localize]
	public class CaseNumberVM : ScanStepPageVM<CaseNumber>
	{
		/// <summary>
		/// Holds CaseNumber string
		/// </summary>
		private string _CaseNumber;
		/// <summary>
		/// True when a stored case number was found; that value is then never saved back over.
		/// </summary>
		private bool IsSFDCCase;
		#region properties
		public override bool IsNextEnabled
		{
			// Next stays disabled until the number parses and has at least 7 digits.
			get { return ValidateCaseNumber(CaseNumber); } 
		}

		public override bool IsVisible
		{
			get { return _IsVisible; }
		}

		public string CaseNumber
		{
			get { return _CaseNumber; }
			set
			{
				_CaseNumber = value;
				// Raised on every change so the Next button's state follows what the user types.
				OnPropertyChanged("IsNextEnabled");
			}
		}

		public ICommand PasteBtnCommand
		{
			get
			{
				return new RelayCommand(
				  o => GetCaseNumberFromClipBoard()
				  );
			}
		}
		#endregion

		private bool _IsVisible = true;
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="step"></param>
		public CaseNumberVM(ScanStep step)
		{
			Step = step;
			Initialize();
		}

		private void Initialize()
		{
			AssignCaseNumber();
			OnPropertyChanged("IsNextEnabled");
		}

		/// <summary>
		/// Gets whether the user can come back to this page
		/// </summary>
		/// <returns></returns>
		public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType)
		{
			// Saves only when no stored number existed, so an existing number is not written over.
			if (!IsSFDCCase)
			StoreCaseNumber();
			return base.ConfirmNavigateTo();
		}
		/// <summary>
		/// Get CaseNumber from db
		/// </summary>
		void AssignCaseNumber()
		{
			_CaseNumber = String.Empty;
			using (Db db = UserSdb.Current.OpenDb())
			{
				try
				{
					// When the lookup throws, the number stays empty and the flag stays false.
					_CaseNumber = Alvovio.Diag.Tables.SdVar.Get<string>(db, "CaseNumber", SdVarTbl.VarType.File);
					IsSFDCCase = true;
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Stores Casenumber into db.
		/// </summary>
		void StoreCaseNumber()
		{
			using (Db db = UserSdb.Current.OpenDb())
			{
				var Var = new SdVar()
				{
					Name = "CaseNumber",
					Value = this.CaseNumber,
					Source = new ObjectName(GetType().FullName).Name,
					VarType = SdVarTbl.VarType.File
				};
				Var.Save(db);
			}
		}
		/// <summary>
		/// Validates CaseNumber, should be a number and have a minimum of Seven digits.
		/// </summary>
		/// <param name="caseNumber"></param>
		/// <returns></returns>
		bool ValidateCaseNumber(string caseNumber)
		{
			if (!string.IsNullOrEmpty(caseNumber))
			{
				try
				{
					// Round-tripping through ulong drops leading zeros, so "0012345" counts as 5
					// digits and fails. Values too big for ulong throw and are rejected.
					if (ulong.Parse(caseNumber).ToString().Length >= 7)
						return true;
				}
				catch { }
			}
			return false;
		}
		/// <summary>
		/// Gets content from clipboard and validates
		/// </summary>
		void GetCaseNumberFromClipBoard()
		{
			try
			{
				var caseNum = Clipboard.GetText().Trim();
				if(ValidateCaseNumber(caseNum))
				{
					CaseNumber = caseNum;
					OnPropertyChanged("CaseNumber");
				}
			}
			catch 
			{
				// ignore exception. This means the clipboard was empty, not text
			}
		}

	}
}
