/*
 * Lists saved scan sessions, one for each .dat file in the folder returned by
 * GlobalSmr.GetSpeHistoryFolder, and lets the user open or delete them. ThreatPreviousSessionsVM
 * builds the list in Reload and creates a ThreatPreviousSession for each file. Each session takes
 * its date from the file's creation time and an item count from its file name. Deleting a session
 * removes its file and calls back into the parent's Reload, so the list is rebuilt from disk
 * rather than edited in place. Opening passes the selected session to a ThreatRestoreFilesVM
 * dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;

using Alvovio.Diag;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    // Individual session (.dat file)
    [Localize]
    class ThreatPreviousSession : NotifyPropertyChanged
    {
        /// <summary>
        /// Owning view model, which supplies the shared delete label and is reloaded after a
        /// delete; it is assigned only after MakeName has run in the constructor.
        /// </summary>
        ThreatPreviousSessionsVM Parent;
        public String SessionFilePath { get; private set; }
        public String SessionName { get; private set; }
        public LtString SessionItems { get; private set; }
        public DateTime SessionDate { get; private set; }
        public Int32 ItemCount { get; private set; }

        [NonLocalize]
        public LtString DeleteSessionStr { get { return Parent.DeleteSessionStr; } }
        /// <summary>
        /// A new RelayCommand is built on every read; it carries no state besides this session.
        /// </summary>
        public ICommand DeleteSessionCommand
        {
            get { return new RelayCommand(o => DeleteSession()); }
        }

        private void DeleteSession()
        {
            if (LtMessageBox.Show(LtString.Format("DeleteSessionWarning_LT", SessionName), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The file is deleted first and the parent then rereads the folder, so this object
                // drops out of Sessions.
                File.Delete(SessionFilePath);
                Parent.Reload();
            }
        }

        public ThreatPreviousSession(String path, ThreatPreviousSessionsVM parent)
        {
            this.SessionFilePath = path;
            Int32 count;
            this.SessionName = MakeName(path, out count);
            // Int32.TryParse accepts a sign, so a name ending in r-3 gives a negative count and
            // SessionItems stays null.
            if (count >= 0)
                this.SessionItems = LtString.Format("ThreatItemsCount_LT", count);
            this.Parent = parent;
        }

        private String MakeName(String path, out Int32 count)
        {
            // Stays DateTime.MinValue if reading the creation time throws; MakeName also sets
            // SessionDate and ItemCount as side effects that the constructor relies on.
            SessionDate = DateTime.MinValue;
            try
            {
                SessionDate = (new FileInfo(path)).CreationTime;
            }
            catch
            {
            }

            path = Path.GetFileNameWithoutExtension(path).ToLowerInvariant();
            count = 0;
            // The count is the text after the last 'r' of the lower-cased name: scan_r12.dat gives
            // "scan_r12", pos 5, Substring "12", count 12. No 'r' or a leading one (pos -1 or 0),
            // or non-numeric text after it, leaves count 0.
            var pos = path.LastIndexOf('r');
            if ((pos > 0) && !Int32.TryParse(path.Substring(pos + 1), out count))
                count = 0;
            ItemCount = count;
            // The display name is the creation date and time in the current culture's long date
            // and short time formats, separated by two spaces.
            return SessionDate.ToLongDateString() + "  " + SessionDate.ToShortTimeString();
        }

    }

    // ViewModel for 'Previous Scan Sessions'
    [Localize]
    class ThreatPreviousSessionsVM : WindowViewModel<ThreatPreviousSessions>
    {
        public LtString TitleStr { get; private set; }
        public LtString OpenStr { get; private set; }
        public LtString CancelStr { get; private set; }
        public LtString DeleteSessionStr { get; private set; }
        /// <summary>
        /// These hold localization keys, not translated text; TitleStr comes from UiNames.ThisApp.
        /// </summary>
        public void InitStrings()
        {
            TitleStr = (LtString)UiNames.ThisApp;
            OpenStr = (LtString)"Open_LT";
            CancelStr = (LtString)"Cancel_LT";
            DeleteSessionStr = (LtString)"DeleteThisSession_LT";
        }


        /// <summary>
        /// With no row selected SelectedIndex is -1, so the indexer throws and the empty catch
        /// swallows it and nothing opens; exceptions raised by the dialog itself are swallowed too.
        /// </summary>
        public ICommand OpenCmd
        {
            get { return new RelayCommand(o =>
                {
                    try
                    {
                        OpenSession(Sessions[View.Sessions.SelectedIndex]);
                    }
                    catch {}
                }); }
        }

        private ObservableCollection<ThreatPreviousSession> _Sessions = new ObservableCollection<ThreatPreviousSession>();
        [Localize]
        public ObservableCollection<ThreatPreviousSession> Sessions { get { return _Sessions; } }


        public ThreatPreviousSessionsVM()
        {
            InitStrings();
            this.Reload();
        }

        // Selecting a session and clicking on open in Restore
        internal void OpenSession(ThreatPreviousSession session)
        {
            (new ThreatRestoreFilesVM(session)).ShowDialog();
        }

        // Reloads individual files from storage
        internal void Reload()
        {
            try
            {
                // Any exception, such as a missing folder, is swallowed. If it comes before Clear
                // the old list stays; if it comes later the list may be partly filled.
                var path = GlobalSmr.GetSpeHistoryFolder();
                var files = Directory.GetFiles(path);

                Sessions.Clear();
                foreach (var file in files)
                {
                    if (file.EndsWith(".dat", StringComparison.InvariantCultureIgnoreCase))
                        Sessions.Add(new ThreatPreviousSession(file, this));
                }
                // Negating the comparison sorts newest first, so sessions whose date could not be
                // read keep MinValue and go last.
                Sessions.Sort( (a, b) => -a.SessionDate.CompareTo(b.SessionDate) );
            }
            catch (Exception)
            { }
            // Runs even when loading failed.
            this.UpdateIsoText();
        }


    }
}
