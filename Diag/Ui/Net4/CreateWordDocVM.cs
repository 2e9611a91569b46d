/*
 * Drives a progress window that builds a Word document on a background worker and then reports the
 * outcome. OnLoaded hands CreateDoc, CreateDocCompleted and CreateDocProgressChanged to
 * SdBackgroundWorker.Do. CreateDoc fills _PsWordDocResult, which the completion handler and
 * CopyFile read later, and progress percentages flow into ProgressValue. CancelCmd sets
 * _IsCanceled, which the completion handler checks before anything else, and it uses _Bw, so it
 * relies on OnLoaded having run. SaveCmd copies the finished file to a path the user picks and
 * opens it.
 */
using System.Windows;
using System;
using System.Windows.Input;
using Alvovio.Diag.Document;
using Alvovio.Diag.Document.Word;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;
using Microsoft.Win32;
using System.ComponentModel;
using Alvovio.Diag.Ui.Net4;
using SdMessageBox = Alvovio.Diag.Ui.Net3.SdMessageBox;

namespace Alvovio.Diag.Ui.Net4
{
    public class CreateWordDocVM : WindowViewModel<CreateWordDoc>
    {
        private readonly Display _Display;
        private bool _IsCanceled;
        private BackgroundWorker _Bw;
        /// <summary>
        /// Outcome of CreateDoc; its File holds the generated document's path, which CopyFile uses
        /// as the copy source.
        /// </summary>
        private PsWordDocResult _PsWordDocResult;
        
        readonly ProactiveService _ProactiveService;
        readonly SdPsDoc _SdPsDoc;
        private readonly string _Filename;

        /// <summary>
        /// These auto-properties raise no change notification, so the view only sees values set
        /// before it reads them, as Init does from the constructor.
        /// </summary>
        public bool IsSpinnerVisible { get; set; }
        public bool IsOkVisible { get; set; }
        public bool IsCancelVisible { get; set; }

        public string Title
        {
            get{ return Alvovio.Help.UiNames.ThisApp;}
        }

        private string _MessageStr;
        public string MessageStr
        {
            get
            {
                return _MessageStr;
            }

            set
            {
                _MessageStr = value;
                OnPropertyChanged("MessageStr");
            }
        }

        private int _ProgressValue;
        /// <summary>
        /// This is the value to set the progress bar to  
        /// </summary>
        public int ProgressValue
        {
            get
            {
                return _ProgressValue;
            }

            set
            {
                // Skips the notification when the value is unchanged, so repeated reports of the
                // same percentage cause no UI refresh.
                if (_ProgressValue == value)
                {
                    return;
                }

                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public CreateWordDocVM( ProactiveService proactiveService )
        {
            _ProactiveService = proactiveService;
            Init();
        }

        public CreateWordDocVM(SdPsDoc sdPsDoc, Display display, string filename)
        {
            _SdPsDoc = sdPsDoc;
            _Filename = filename;
            _Display = display;

            Init();
        }

        private void Init()
        {
            this.IsSpinnerVisible = true;
            this.IsCancelVisible = true;
            this.MessageStr = "Creating the Word Document...";

        }

        protected override void OnLoaded()
        {
            // The returned worker is kept so CancelCmd can check IsBusy and request cancellation.
            _Bw = SdBackgroundWorker.Do(CreateDoc, CreateDocCompleted, CreateDocProgressChanged);
        }

        private void CreateDoc(BackgroundWorker bw)
        {
            try
            {               
                // The worker is passed on to PsWordDoc together with the source document and
                // display context.
                PsWordDoc psWordDoc = new PsWordDoc(_SdPsDoc, _Display, bw);
                psWordDoc.Create(_Filename);
                
                _PsWordDocResult = new PsWordDocResult { File = _Filename };
                _PsWordDocResult.Status = PsResult.StatusType.Ok;
            }
            catch (Exception ex)
            {
                // Errors are reported and turned into an Error result that carries the message, so
                // the completion handler can show it; the null check is needed because the result
                // is only built after Create returns.
                ex.ReportTo( ReportException.To.Sdr );
                if (_PsWordDocResult == null)
                    _PsWordDocResult = new PsWordDocResult();
                _PsWordDocResult.Status = PsResult.StatusType.Error;
                _PsWordDocResult.Mesg = ex.Message;
            }
        }

        private void CreateDocCompleted()
        {
            // Cancellation is checked first, so a canceled run closes the window without showing
            // success or error, whatever the result holds.
            if( _IsCanceled )
            {
                CloseWindow();
                return;
            }

            // On failure the window stays open after the message; a null result gets a generic
            // text instead of reading Mesg.
            if (_PsWordDocResult == null || _PsWordDocResult.Status != PsResult.StatusType.Ok )
            {
                SdMessageBox.Show(_PsWordDocResult == null ?
                "An unknown error occured while trying to create the Word document."
                                                          : _PsWordDocResult.Mesg);
                return;
            }

            LtMessageBox.Show("WordDocCreationSucceeded_LT", null);
            CloseWindow();
        }

        private void CreateDocProgressChanged(ProgressChangedEventArgs eventArgs)
        {
            ProgressValue = eventArgs.ProgressPercentage;
        }

        public ICommand SaveCmd
        {
            get
            {
                return new RelayCommand(delegate(object o)
                {
                    // Configure save file dialog box
                    SaveFileDialog saveDlg = CreateSaveFileDialog();

                    // Show save file dialog box
                    bool? ret = saveDlg.ShowDialog();
                    
                    // ShowDialog returns a nullable bool; anything other than true, including
                    // null, counts as the user backing out.
                    if( ret != true )
                        return;

                    // The saved copy is opened only when copying worked, while the window closes
                    // either way once a path was chosen.
                    if (CopyFile(saveDlg.FileName))
                        Alvovio.Diag.Framework.WinApi.Process.LaunchFileOrURL(saveDlg.FileName);

                    // Process save file dialog box results
                    CloseWindow();

                });
            }
        }

        /// <summary>
        /// Offers only .docx files, appends .docx when the user types no extension, rejects paths
        /// whose folder doesn't exist, and restores the current directory after the dialog closes.
        /// </summary>
        private static SaveFileDialog CreateSaveFileDialog()
        {
            return new SaveFileDialog()
            {
                DefaultExt = ".docx",
                CheckPathExists = true,
                RestoreDirectory = true,
                Filter = "(*.docx)|*.docx"
            };
        }

        /// <summary>
        /// Overwrites any existing file at the chosen path; any exception becomes a message box and
        /// a false return, which stops SaveCmd from opening the target.
        /// </summary>
        private bool CopyFile(String file)
        {
            try
            {
                System.IO.File.Copy(_PsWordDocResult.File, file, true);
                return true;
            }
            catch (Exception)
            {
                SdMessageBox.Show("An error occured while trying to copy the file.");
                return false;
            }
        }

        public ICommand CancelCmd
        {
            get
            {
                return new RelayCommand(delegate(object o)
                {
                    // The flag is set before cancellation is requested so the completion handler
                    // takes the close-only path instead of reporting the result.
                    _IsCanceled = true;
                    this.MessageStr = "Canceling the Word Document creation...";
                    // Cancellation is only requested here; the window closes later in the
                    // completion handler, or now when that has already run.
                    if (!_Bw.IsBusy)
                    {
                        CloseWindow();
                        return;
                    }
                    _Bw.CancelAsync();
                });
            }
        }
    }
}
