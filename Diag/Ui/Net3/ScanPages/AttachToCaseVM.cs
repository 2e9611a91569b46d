/*
 * Wizard page that hosts the case-upload view model and lets it drive the buttons, cancel label
 * and closing. The constructor finds the upload model in the host's DataContext and, if found,
 * points it at a report file in the private temp folder, hands it the customer info and wires
 * DoCancel and property forwarding. The page works inside a scan dialog or a save overlay, and its
 * close and refresh paths check ScanDialog before Overlay. Back and Next are always off, so
 * leaving goes through the upload buttons, save-locally or cancel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Alvovio.Help.Globals;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	[Alvovio.Diag.Framework.Language.Localize]
	public class AttachToCaseVM : ScanStepPageVM<AttachToCase>
	{
		SfdcUploadVM SfdcViewModel;
		Alvovio.Diag.Tables.CustomerInfo _CustomerInfo;

		public AttachToCaseVM()
		{
			SfdcViewModel = View.Host.DataContext as SfdcUploadVM;
			if (SfdcViewModel != null)
			{
				string Title=string.Empty;
				// Any failure getting the save name falls back to a fixed file name, so the upload
				// still gets a path.
				try
				{
					Title = App.Current.GetSaveFilename();
				}
				catch
				{
					Title = "Report.sdbz";
				}
				string temp = SymHelpProperties.Current.PrivateTempDir.Path;
				LoadCustomerInfo();
				string attachmentpath = Path.Combine(temp, Title);
				SfdcViewModel.Init(attachmentpath,CustomerInfo, false, new SdAction(DoCancel));
				SfdcViewModel.DeleteSdbzOnSuccess = true;
				SfdcViewModel.PropertyChanged += SfdcViewModel_PropertyChanged;
			}
		}

		public override bool IsCancelShown
		{
			get { return SfdcViewModel.IsCancelShown; }
		}

		public SaveOverlayVM Overlay { get; set; }

		private void SetCancelLabel(string text)
		{
			if (ScanDialog != null)
			{
				ScanDialog.CancelButtonLabel = text;
			}
			else if (Overlay != null)
			{
				Overlay.CancelButtonLabel = text;
			}
		}

		private void RefreshUi()
		{
			if (ScanDialog != null)
			{
				ScanDialog.RefreshUi();
			}
			if (Overlay != null)
			{
				Overlay.RefreshUi();
			}
		}

		private void CloseSelf(bool canceling)
		{
			if (ScanDialog != null)
			{
				// In a scan dialog closing just moves the wizard on; canceling only matters in the
				// overlay, where it closes the upload rather than the overlay itself.
				ScanDialog.MoveNext();
			}
			else if (Overlay != null)
			{
				if (canceling)
					Overlay.CloseSfdcUpload();
				else
					ViewModel.Close(Overlay);
			}
		}

		protected override void OnLoaded()
		{
			// Replaces the host's save-locally command: with a Save model it shows that and
			// closes; with only an overlay it closes the upload; otherwise it navigates to the
			// save report page and closes.
			View.Host.ViewModel.SaveLocallyCmd = new RelayCommand(o =>
			{
				if (this.Save != null)
				{
					this.Save.Show();
					CloseSelf(true);
				}
				else if (Overlay != null)
				{
					Overlay.CloseSfdcUpload();
				}
				else
				{
					AppUi3.Current.Navigate("SaveReport_LT", null);
					CloseSelf(true);
				}
			});
		}

		void SfdcViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ActionButtons":
					OnPropertyChanged("AddButtons");
					RefreshUi();
					break;
				case "IsLoggingIn":
				case "IsLoggedOut":
					// The label reads Cancel while logged out or logging in, and LogOut once a
					// session is active.
					if (SfdcViewModel.IsLoggedOut)
						SetCancelLabel("Cancel_LT");
					else if (SfdcViewModel.IsLoggingIn)
						SetCancelLabel("Cancel_LT");
					else
						SetCancelLabel("LogOut_LT");

					OnPropertyChanged("IsCancelShown");
					RefreshUi();
					break;
			}
		}

		/// <returns>false to not close the dialog</returns>
		public override bool ConfirmCancel()
		{
			return ConfirmCancel(false);
		}

		/// <summary>
		/// Returns true to let the dialog close. On cancel (exiting false) an accepted close still
		/// logs out but returns false, keeping the dialog open; on exit the same path returns true.
		/// </summary>
		private bool ConfirmCancel(bool exiting)
		{
			if (SfdcViewModel != null)
			{
				if (SfdcViewModel.IsLoggedOut)
				{
					// we were showing the login button, nothing to do but return
					CloseSelf(true);
					return true;
				}
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				SfdcViewModel.OnWindowClosing(e);
				if (!e.Cancel)
				{
					// Jira DCM 2785: editing fields after clicking cancel.
					// have to cancel/logout, otherwise upload could still be going on, using
					// up all the bandwidth and upload the file just as we wanted to give up
					SfdcViewModel.CancelAndLogOut();
					return exiting;
				}
				else
				{
					// we are disconnecting, don't let anyone close the dialog
					return false;
				}

			}
			else
			{
				// no harm no foul
				AppUi3.Current.Navigate("SaveReport_LT", null);
				return true;
			}
		}

		public override bool ConfirmExit()
		{
			return ConfirmCancel(true);
		}

		protected override void OnClosed()
		{
			if (SfdcViewModel != null)
			{
				SfdcViewModel.OnWindowClosed();
			}
		}

		public override bool IsVisible
		{
			get { return true; }
		}

		public override System.Collections.Generic.IEnumerable<ButtonItem> AddButtons
		{
			get
			{
				return SfdcViewModel.ActionButtons;
			}
		}
		public override bool IsBackAllowed
		{
			get { return false; }
		}
		public override bool IsNextAllowed
		{
			get { return false; }
		}

		public SaveVM Save { get; set; }

		/// <summary>
		/// store CaseNumber in sdt to expose them as properties
		/// </summary>
		public CustomerInfo CustomerInfo
		{
			get
			{
				return _CustomerInfo;
			}
		}

		/// <summary>
		/// Loads customerInfo table in to CustomerInfo object
		/// </summary>
		void LoadCustomerInfo()
		{
			try
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					// If the lookup fails the catch leaves _CustomerInfo unchanged, which is null
					// on the first call from the constructor, and no change is raised.
					_CustomerInfo = CustomerInfo.Lookup(db);
				}
				OnPropertyChanged("CustomerInfo");
			}
			catch { }
		}

		private void DoCancel()
		{
			var cancelEvent = new System.ComponentModel.CancelEventArgs();
			var close = SfdcViewModel.OnWindowClosing(cancelEvent);
			if (cancelEvent.Cancel)
				return;

			// Any close result other than true, including null, is treated as canceling.
			CloseSelf(close != true);
		}
	}
}
