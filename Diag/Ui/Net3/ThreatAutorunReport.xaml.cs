/*
 * Shows, for each drive, whether an autorun file was recorded in the diagnostic database, along
 * with its text. When the control is created, the view model opens the database, looks up the
 * autoruns for the execution directory and builds one item per drive. Inactive entries become
 * not-present items, and the others become present items whose text is read from the database. The
 * items are sorted by drive and a summary count is formatted. A present item keeps both the
 * normalized full text and a copy with blank lines removed, and its HideBlankLines flag picks
 * which one Text returns. The view model's HideBlankLines sets that flag on every item, and a
 * command copies a plain-text report to the clipboard.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatAutorunReport.xaml
    /// </summary>
    public partial class ThreatAutorunReport : UserControl
    {
        internal ThreatAutorunReportVM ViewModel { get; private set; }

        public ThreatAutorunReport()
        {
            InitializeComponent();
            // The same instance serves as the binding source and as the ViewModel property.
            DataContext = ViewModel = new ThreatAutorunReportVM(this);
        }
    }

    /// <summary>
    /// The concrete subclass fixes Status. IsPresent is true for any status other than Inactive.
    /// </summary>
    abstract class DriveAutorun : NotifyPropertyChanged
    {
        public abstract SmrLpFileTbl.StatusType Status { get; }
        public string Dir { get; set; }
        /// <summary>
        /// Virtual so that DriveAutorunPresent can refresh its displayed text and label whenever
        /// the flag changes.
        /// </summary>
        public virtual bool HideBlankLines { get; set; }
        public bool IsPresent
        {
            get => Status != SmrLpFileTbl.StatusType.Inactive;
        }
    }
    class DriveAutorunNotPresent : DriveAutorun
    {
        public override SmrLpFileTbl.StatusType Status { get => SmrLpFileTbl.StatusType.Inactive; }
    }

    class DriveAutorunPresent : DriveAutorun
    {
        public override SmrLpFileTbl.StatusType Status { get => SmrLpFileTbl.StatusType.Done; }

        private string _Text;
        private string _CollapsedText;

        public DriveAutorunPresent()
        {
            // This runs before Text is assigned, so the label is first built with CountLines equal
            // to 0. The Text setter rebuilds it later.
            HideBlankLines = true;
        }

        public string Text
        {
            get => HideBlankLines ? _CollapsedText : _Text;
            set
            {
                // Converts all line endings to \n, so "a\r\nb\rc" becomes "a\nb\nc". The Created
                // handler passes string.Empty in place of null.
                _Text = value.Replace("\r\n","\n").Replace('\r','\n');  // Normalize to \n.
                _CollapsedText = CollapseText(_Text);
                // The line count is the number of newlines plus one. "a\n\nb" gives 3, and empty
                // text gives 1.
                CountLines = _Text.Count('\n') + 1;
                // Assigning the flag to itself runs the override, which raises the Text change and
                // rebuilds CountLinesStr with the new CountLines.
                HideBlankLines = HideBlankLines; // Set text
                // The item starts expanded when the collapsed text has fewer than six newlines,
                // that is at most six non-blank lines.
                IsExpanded = _CollapsedText.Count('\n') < 6;
                // Collapsing only removes lines, so a change in length means some line was blank.
                HasBlankLines = _Text.Length != _CollapsedText.Length;
                LineCountClickStr = LtString.Format("ThreatAutorunCountLinesClick_LT", CountLines);
                LineCountHiddenStr = LtString.Format("ThreatAutorunCountLinesHidden_LT", CountLines);
            }
        }

        /// <summary>
        /// A line counts as blank when it trims to nothing. "a\n  \nb" keeps only "a" and "b".
        /// </summary>
        string CollapseText(string text)
        {
            var sb = new System.Text.StringBuilder(text.Length);
            foreach (var line in text.Split('\n'))
            {
                if (line.Trim().Length > 0) sb.AppendDelimited(line, "\n");
            }
            return sb.ToString();
        }

        public bool HasBlankLines { get; private set; }

        /// <summary>
        /// When set to true (default), blank lines are hidden from Text.
        /// </summary>
        public override bool HideBlankLines
        {
            get => base.HideBlankLines;
            set
            {
                base.HideBlankLines = value;
                OnPropertyChanged(nameof(Text));
                // Set expander display string.
                CountLinesStr = LtString.Format(value ? "ThreatAutorunCountLinesHidden_LT" : "ThreatAutorunCountLines_LT",CountLines).Translate();
                OnPropertyChanged(nameof(CountLinesStr));
            }
        }
        public int CountLines { get; set; }
        public bool IsExpanded { get; set; }
        public string CountLinesStr { get; private set; }
        public string LineCountClickStr { get; private set; }
        public string LineCountHiddenStr { get; private set; }
    }

    [Localize]
    class ThreatAutorunReportVM : UserControlViewModel<ThreatAutorunReport>
    {
        public LtString ResultStr { get; private set; }
        public LtString NotPresentStr { get; private set; }
        public LtString HideBlankLinesStr { get; private set; }
        public LtString AutoruninfStr { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<DriveAutorun> DriveAutoruns { get; private set; }
        /// <summary>
        /// Starts true, matching the default of DriveAutorunPresent.
        /// </summary>
        private bool _HideBlankLines = true;

        internal ThreatAutorunReportVM(ThreatAutorunReport control) : base(control)
        {
            ResultStr = "";
            NotPresentStr = "ThreatAutorunNotPresent_LT";
            HideBlankLinesStr = "ThreatAutorunHideBlankLines_LT";
            DriveAutoruns = new System.Collections.ObjectModel.ObservableCollection<DriveAutorun>();
            CopyreporttoclipboardStr = "Copyreporttoclipboard_LT";
            AutoruninfStr = "Autoruninf_LT";
            CopyReportToClipBoardCmd = new RelayCommand(o => CopyReportToClipboard());
            Created += ThreatAutorunReportVM_Created;
        }

        public LtString CopyreporttoclipboardStr { get; set; }
        public System.Windows.Input.ICommand CopyReportToClipBoardCmd { get; set; }

        /// <summary>
        /// The report holds the summary line and then one line per drive: the drive and the
        /// not-present text, or the drive, the autorun label and the line-count label. For a
        /// present file, the text follows as currently shown, collapsed when blank lines are
        /// hidden.
        /// </summary>
        private void CopyReportToClipboard()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(ResultStr.Text);
            foreach (var drive in DriveAutoruns)
            {
                switch (drive)
                {
                    case DriveAutorunNotPresent autoruninfNotPresent:
                        sb.AppendLine(drive.Dir + "\t" + NotPresentStr.Text);
                        break;
                    case DriveAutorunPresent autoruninfText:
                        sb.AppendLine(drive.Dir + "\t" + AutoruninfStr.Text + "\t" + autoruninfText.CountLinesStr);
                        sb.AppendLine(autoruninfText.Text);
                        break;
                    default:
                        break;
                }
            }
            SdClipboard.SetData(System.Windows.DataFormats.UnicodeText, sb.ToString());
        }

        public bool HideBlankLines
        {
            get => _HideBlankLines;
            set
            {
                _HideBlankLines = value;
                // Pushes the value to each existing item. Items created afterwards start with
                // their own default of true.
                DriveAutoruns?.ForEach(item => item.HideBlankLines = value);
            }
        }

        private void ThreatAutorunReportVM_Created(object sender, object eventArgs)
        {
            try
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    var autoruns = AutoRuns.Lookup(db, App.Current.ExecutionDir);
                    foreach (var autorun in autoruns.AutoRunList)
                    {
                        // Inactive report entries become not-present items, and every other status
                        // is treated as a file that is present.
                        if (autorun.Status == SdRptTbl.StatusType.Inactive)
                        {
                            DriveAutoruns.Add(new DriveAutorunNotPresent() { Dir = autorun.Drive });
                        }
                        else
                        {
                            var text = GetFileText(db, autorun.FileId);
                            DriveAutoruns.Add(new DriveAutorunPresent() { Dir = autorun.Drive, Text = (string.IsNullOrEmpty(text) ? string.Empty : text) });
                        }
                    }
                }
                // Sorts by drive name, ignoring case under the invariant culture, so "c:\" comes
                // before "D:\".
                DriveAutoruns.Sort((a, b) => string.Compare(a.Dir, b.Dir, System.StringComparison.InvariantCultureIgnoreCase));
            }
            catch { }
            int countbad = 0;
            // Counts the items that are not Inactive, meaning the drives that have an autorun
            // file. With three drives and one file, the result reads 1 of 3.
            DriveAutoruns.ForEach(drive => countbad += drive.Status == SmrLpFileTbl.StatusType.Inactive ? 0 : 1);
            ResultStr = LtString.Format("ThreatAutorunResult_LT", countbad, DriveAutoruns.Count);
            UpdateIsoText();
        }

        private string GetFileText(Db db, long fileid)
        {
            try
            {
                // The file is read as ASCII. A read error gives an empty string, so the drive
                // still appears as a present item with empty text.
                return Os.TextFileCollector.GetFile(db, fileid, FormatType.Ascii);
            }
            catch (System.Exception)
            {
                // Ignore errors.  Better to continue.
                return "";
            }
        }
    }
}
