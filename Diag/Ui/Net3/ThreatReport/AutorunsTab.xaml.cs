/*
 * A threat-report tab that lists, for each drive, whether an autorun entry exists and, if so, its
 * collected file text. The view model fills its collection once in the constructor from the
 * database, sorts it by drive and builds a summary string. CopyCmd writes a translated plain-text
 * version of the same list to the clipboard.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
	public partial class AutorunsTab : UserControl
	{
		public AutorunsTab()
		{
			InitializeComponent();
			DataContext = new AutorunsTabVM(this);
		}
	}
	internal class AutorunsTabVM : UserControlViewModel<AutorunsTab>
	{
		ObservableCollection<DriveAutorun> _DriveAutoruns = new ObservableCollection<DriveAutorun>();
		public ObservableCollection<DriveAutorun> DriveAutoruns
		{
			get { return _DriveAutoruns; }
		}

		private string _ResultStr;
		public string ResultStr
		{
			get { return _ResultStr; }
			set { _ResultStr = value; OnPropertyChanged("ResultStr"); }
		}
		public AutorunsTabVM(AutorunsTab tab) : base(tab)
		{
			{
				// Any failure while loading or sorting is swallowed. The entries added before the
				// failure stay, and the summary below is still computed from them.
				try
				{
					using (Db db = App.Current.Sdb.OpenDb())
					{
						foreach (AutoRun autorun in DbVarClass<AutoRuns>.Lookup(db, App.Current.ExecutionDir).AutoRunList)
						{
							// A VitalNoRun status becomes a not-present entry that carries only
							// the drive.
							if (autorun.Status == SdRptTbl.StatusType.VitalNoRun)
							{
								DriveAutoruns.Add(
									new DriveAutorunNotPresent()
									{
										Dir = autorun.Drive,
									});
							}
							else
							{
								// A file that cannot be read still yields an entry, with empty
								// text from GetFileText.
								DriveAutoruns.Add(
									new DriveAutorunPresent()
									{
										Dir = autorun.Drive,
										Text = GetFileText(db, autorun.FileId),
									});
							}
						}
					}
					// The comparison ignores case, so drives that differ only in letter case sort
					// together.
					DriveAutoruns.Sort((a, b) => string.Compare(a.Dir, b.Dir, System.StringComparison.InvariantCultureIgnoreCase));
				}
				catch
				{
				}

				int countbad = 0;
				// Adds 1 for each entry whose Status is anything other than Bad, and 0 for Bad;
				// three drives with one Bad give 2 out of 3.
				DriveAutoruns.ForEach( drive => countbad += drive.Status == SmrLpFileTbl.StatusType.Bad ? 0 : 1 );
				ResultStr = LtString.Format("ThreatAutorunResult_LT", countbad, DriveAutoruns.Count);
			}
		}
		/// <summary>
		/// Returning an empty string on any exception keeps one unreadable file from aborting the
		/// whole list in the constructor.
		/// </summary>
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
		public ICommand CopyCmd
		{
			get
			{
				return new RelayCommand((o) => { CopyReportToClipboard(); });
			}
		}
		private void CopyReportToClipboard()
		{
			using (DbLang lang = App.Current.OpenDbLang())
			{
				System.Text.StringBuilder output = new System.Text.StringBuilder();
				// The output is a blank line and the summary, then for each drive a tab-separated
				// line followed by the file text if present, and a blank line between drives.
				output.AppendLine();
				output.AppendLine(ResultStr.Translate(lang));
				foreach(DriveAutorun drive in DriveAutoruns)
				{
					if (drive is DriveAutorunPresent)
					{
						DriveAutorunPresent driver = drive as DriveAutorunPresent;
						output.AppendLine(drive.Dir + "\t" + "ThreatAutorunPresent_LT".Translate(lang) + "\t" + driver.CountLinesStr.Translate(lang));
						output.AppendLine(driver.Text);
					}
					else
					{
						output.AppendLine(drive.Dir + "\t" + "ThreatAutorunNotPresent_LT".Translate(lang));
					}
					output.AppendLine();
				}

				SdClipboard.SetText(output.ToString());
			}
		}
	}
}
