/*
 * Backs the page that shows how an upload ended: a status, labels, a location, optional file
 * hashes and the case details. Label, Label2, ShowFtpPath, Location and IsCreate are plain auto
 * properties that raise no change notice, so UpdateUi must be called after setting them to refresh
 * the bindings. Setting Status also derives the help id in CedId. Close resets the session before
 * logging out, and the FTP-failure link moves to the guidance page with the protocol name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	public class SfdcConfirmUploadPageVM : SfdcSessionViewModel<SfdcConfirmUploadPage>
	{
		#region props

		private SdRptTbl.StatusType _Status;

		/// <summary>
		/// Holds the default help id until Status is first assigned.
		/// </summary>
		private string _CedId = DefaultCedId;

		private const string DefaultCedId = "symhelp.myalvovio.wherenext";

		private bool _IsFtpFailed;

		private SfdcCasesPageVM.CaseInfo _Case;

		/// <summary>
		/// Passed to the guidance page, where a null value becomes "FTP".
		/// </summary>
		public string Protocol;
		public override SfdcUploadVM.Page PageId
		{
			get
			{
				return SfdcUploadVM.Page.ConfirmUpload;
			}
		}

		internal void UpdateUi()
		{
			OnPropertyChanged("Status");
			OnPropertyChanged("ShowFtpPath");
			OnPropertyChanged("Label");
			OnPropertyChanged("Label2");
			OnPropertyChanged("IsLabel2Visible");
			OnPropertyChanged("Location");
			OnPropertyChanged("MessageBackground");
			OnPropertyChanged("IsSev1");
			OnPropertyChanged("IsCreate");

			// The case details and the FTP path are shown in turn: when ShowFtpPath is true the
			// details are collapsed.
			View.CaseDetails.Visibility = ShowFtpPath ? Visibility.Collapsed : Visibility.Visible;
		}

		public SdRptTbl.StatusType Status
		{
			get
			{
				return _Status;
			}
			set
			{
				_Status = value;
				// An enum's ToString gives its member name, so a Status of Error yields
				// "symhelp.myalvovio.wherenext.Error".
				CedId = DefaultCedId + "." + value.ToString();
			}
		}

		public string Label { get; set; }

		public string Label2 { get; set; }

		public bool ShowFtpPath { get; set; }

		public string Location { get; set; }

		public bool IsCreate { get; set; }

		public string HashMD5 { get; set; }
		public string HashSHA256 { get; set; }

		[DependsOn("Location")]
		public string Hashes
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				// Only hashes that are present are added; with neither set the result is empty,
				// which makes HashesVisible false.
				if (!String.IsNullOrEmpty(HashMD5))
					sb.AppendDelimited("MD5: " + HashMD5, Environment.NewLine);
				if (!String.IsNullOrEmpty(HashSHA256))
					sb.AppendDelimited("SHA256: " + HashSHA256, Environment.NewLine);
				return sb.ToString();
			}
		}
		[DependsOn("Hashes")]
		public bool HashesVisible
		{
			get
			{
				return !String.IsNullOrEmpty(Hashes);
			}
		}

		public Brush MessageBackground
		{
			get
			{
				// Error uses the error brush and any other status uses light gray; the cast gives
				// null if the resource is not found.
				return (Status == SdRptTbl.StatusType.Error ? View.TryFindResource("ColorErrorBg") : View.TryFindResource("ColorLtGrayBg")) as Brush;
			}
		}

		public string CedId
		{
			get
			{
				return _CedId;
			}
			set
			{
				_CedId = value;
				OnPropertyChanged("CedId");
			}
		}

		public bool IsLabel2Visible
		{
			get
			{
				return !String.IsNullOrEmpty(Label2);
			}
		}

		/// <summary>
		/// True if this page shows an FTP failure message.  This opens up links to guidance, and to the data on disk.
		/// </summary>
		public bool IsFtpFailed
		{
			get
			{
				return _IsFtpFailed;
			}
			set
			{
				_IsFtpFailed = value;
				OnPropertyChanged("IsFtpFailed");
			}
		}

		public SfdcCasesPageVM.CaseInfo Case
		{
			get
			{
				return _Case;
			}
			set
			{
				_Case = value;
				View.CaseDetails.DataContext = value;
			}
		}

		public bool IsSev1
		{
			get
			{
				// True only on the case-creation path and only when Severity matches this exact
				// string.
				return IsCreate && Case != null && Case.Severity == "Severity 1";
			}
		}
		#endregion

		#region construction

		public SfdcConfirmUploadPageVM(SfdcConfirmUploadPage view)
			: base(view)
		{
			_Buttons = new ButtonItem[] 
            {
				new ButtonItem{Label=LtString.Close, Command=CloseCmd},
			};
		}
	
		#endregion

		#region commands

		public ICommand CloseCmd
		{
			get
			{
				return new RelayCommand(o =>
				{
					Parent.ResetSfdcSession();		// do this on close, b/c may upload different info if reopened
					Parent.LogoutCloseWindow();
				});
			}
		}

		public ICommand FtpFailedDetailsCmd
		{
			get
			{
				return new RelayCommand(o =>
				{
					// Protocol is set before the page switch so the guidance page has it when
					// shown.
					Parent.View.FtpFailedGuidance.ViewModel.Protocol = Protocol ?? "FTP";
					Parent.CurrentPage = SfdcUploadVM.Page.FtpFailedGuidance;
				});
			}
		}
		#endregion

		#region helpers

		public bool IsConsumerMode
		{
			get
			{
				return UiProperties.Current.UiProductDisplayMode == ProductBrand.Consumer;
			}
		}
		#endregion
	}
}
