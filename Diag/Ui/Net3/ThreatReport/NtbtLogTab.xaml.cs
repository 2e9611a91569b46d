/*
 * A threat-report tab that shows the text of the boot log file whose UID is stored in the threat
 * scan settings. IsNtbtLogCollected tells callers whether that text is available, and CopyCmd
 * copies the shown text to the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
	public partial class NtbtLogTab : UserControl
	{
		public NtbtLogTab()
		{
			InitializeComponent();

			DataContext = new NtbtLogTabVM(this);
		}
	}

	internal class NtbtLogTabVM : UserControlViewModel<NtbtLogTab>
	{
		/// <summary>
		/// True only when the UID is nonzero and the file is found, exists and has its contents
		/// collected; any exception yields false.
		/// </summary>
		public static bool IsNtbtLogCollected
		{
			get
			{
				try
				{
					var uid = Smr.ThreatScanSettings.Current.BootLogUID;
					if (uid != 0)
					{
						using (Db db = App.Current.Sdb.OpenDb())
						{
							var file = Os.FileInfo.Lookup(db, uid);
							if (file != null && file.Exists == true && file.AreContentsCollected == true)
							{
								return true;
							}
						}
					}

					return false;
				}
				catch
				{
					return false;
				}
			}
		}

		public NtbtLogTabVM(NtbtLogTab tab)
			: base(tab)
		{
			// The text stays empty for a UID of zero, a missing or absent file, or uncollected
			// contents, and a null CollectedText is turned into an empty string.
			string text = string.Empty;
			try
			{
				var bootlog = Smr.ThreatScanSettings.Current.BootLogUID;
				if (bootlog != 0)
				{
					using (Db db = App.Current.Sdb.OpenDb())
					{
						var file = Os.FileInfo.Lookup(db, bootlog);
						if (file != null && file.Exists == true)
						{
							if (file.AreContentsCollected)
							{
								text = file.CollectedText ?? "";
							}
						}
					}
				}
			}
			catch
			{
				text = "";
			}

			// The value is assigned through the setter so bound views get a change notification.
			FileSourceStr = text;
		}

		private string _FileSourceStr;
		public string FileSourceStr
		{
			get
			{
				return _FileSourceStr;
			}
			set
			{
				_FileSourceStr = value;
				OnPropertyChanged("FileSourceStr");
			}
		}
		public ICommand CopyCmd
		{
			get
			{
				return new RelayCommand((o) => { CopyReportToClipboard(); });
			}
		}
		private string GetFileText(Db db, long fileid)
		{
			try
			{
				return Os.TextFileCollector.GetFile(db, fileid);
			}
			catch (System.Exception)
			{
				return "";
			}
		}
		private void CopyReportToClipboard()
		{
			SdClipboard.SetText(FileSourceStr);
		}
	}
}
