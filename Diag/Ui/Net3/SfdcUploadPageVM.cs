/*
 * Drives the upload step of a support-case wizard. It saves the diagnostic file, uploads it by
 * FTP, SFTP or MFT through SupportFtpUploader, and can also create a support case or attach the
 * upload to one as evidence. Each internal entry point (CreateCase, UploadFtp, UploadMft,
 * AttachToSfdc) sets the mode flags and runs its work on one SfdcBackgroundWorker through
 * StartBackgroundWorker, which sends progress to UpdateProgress and the end of the run to
 * OnCompleted. The worker steps share state through fields such as SavedPath, UploadedPath,
 * uploader, the hashes and the case flags. OnCompleted reads those fields to choose the
 * confirmation page's status, labels and telemetry ping. On a login failure OnCompleted asks for
 * credentials and reruns the same worker, so the steps skip work they have already done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Reporting;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    [ Localize ]
    public class SfdcUploadPageVM : SfdcSessionViewModel<SfdcUploadPage>
    {
        /// <summary>
        /// Identifies this view model as the wizard's Upload page; OnCompleted moves the parent on
        /// to ConfirmUpload when a run ends.
        /// </summary>
        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.Upload; }
        }

        public SfdcUploadPageVM(SfdcUploadPage view)
            : base(view)
        {
        }

        /// <summary>
        /// Local path of the saved file, set by SaveFile and changed by MoveSdbzToDesktop. Once it
        /// is non-null, SaveFile returns at once, so a rerun after a login retry does not save
        /// again; OnCompleted treats null as nothing saved and keeps the generic error.
        /// </summary>
        string SavedPath;
        /// <summary>
        /// Remote location reported by the uploader. UploadFile clears it at the start of each
        /// attempt and sets it only after a successful upload without a login failure, so an empty
        /// value here means the upload did not finish.
        /// </summary>
        string UploadedPath;
        /// <summary>
        /// Becomes true when the evidence note is added to the case, or when an MFT upload
        /// succeeds; OnCompleted reports an attach failure when a case mode leaves it false.
        /// </summary>
        bool IsCaseUpdated;
        /// <summary>
        /// Set by the worker after the case exists, so a later cancellation or upload failure can
        /// still report that the case was created.
        /// </summary>
        bool IsCaseCreated;
        /// <summary>
        /// The user asked for a new case, as opposed to uploading to an existing case or doing a
        /// plain FTP upload.
        /// </summary>
        bool IsCreateCase;
        /// <summary>
        /// Upper-case hex hashes without dashes, copied from the uploader and passed to the
        /// evidence record and the confirmation page; each one keeps its earlier value when the
        /// uploader reports no hash.
        /// </summary>
        string md5;
        string sha256;

        /// <summary>
        /// Localization id of the page heading, set by each entry point before its worker starts.
        /// </summary>
        public LtString Label { get; set; }

        string _KbProgressText;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change; the other
        /// bound properties below work the same way.
        /// </summary>
        public string KbProgressText
        {
            get { return _KbProgressText; }
            set { _KbProgressText = value; OnPropertyChanged("KbProgressText"); }
        }

        string _TimeRemaining;
        public string TimeRemaining
        {
            get { return _TimeRemaining; }
            set { _TimeRemaining = value; OnPropertyChanged("TimeRemaining"); }
        }

        int _Progress;
        public int Progress
        {
            get { return _Progress; }
            set { _Progress = value; OnPropertyChanged("Progress"); }
        }

        string _Operation;
        public string Operation
        {
            get { return _Operation; }
            set { _Operation = value; OnPropertyChanged("Operation"); }
        }

        SfdcCasesPageVM.CaseInfo _Case;
        /// <summary>
        /// Case being created or updated. The setter assigns the CaseDetails panel's DataContext
        /// directly and raises no PropertyChanged, so it has to run on the UI thread; this is why
        /// CreateCase sets it through InvokeUiThread.
        /// </summary>
        public SfdcCasesPageVM.CaseInfo Case
        {
            get { return _Case; }
            set { _Case = value; View.CaseDetails.DataContext = value; }
        }

        bool _IsSev1;
        public bool IsSev1 
        {
            get { return _IsSev1; }
            set { _IsSev1 = value; OnPropertyChanged("IsSev1"); }
        }

        bool _IsSfdcCase;
        public bool IsSfdcCase
        {
            get { return _IsSfdcCase; }
            set { _IsSfdcCase = value; OnPropertyChanged("IsSfdcCase"); }
        }

        /// <summary>
        /// Upload timing state. The first fractional progress report sets the start time, the total
        /// size comes from the saved file, the last-update time limits text refreshes to one per
        /// 100 ms (MinValue lets the first one through), and the last value lets a null report
        /// reuse the most recent fraction.
        /// </summary>
        DateTime? _UploadStartTime;
        ulong _TotalSize;
        DateTime _LastTextUpdate = DateTime.MinValue;
        double? _LastUpdateValue = null;

        /// <summary>
        /// Creates a new worker on the parent's session for the given step and hands it to Do, with
        /// OnCompleted and UpdateProgress as callbacks. Clearing uploader first lets OnCompleted
        /// tell a run that never reached the upload from one that did. A cancellation sends a
        /// status ping and is rethrown so the worker still ends as cancelled.
        /// </summary>
        void StartBackgroundWorker(SdBackgroundWorker.WorkFn<SfdcBackgroundWorker, bool> fn)
        {
            // The case panel is shown only in case modes; a plain FTP upload hides it.
            View.CaseDetails.Visibility = IsSfdcCase ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            uploader = null;
            _Worker = new SfdcBackgroundWorker(Parent.SfdcSession)
                .Do(bw =>
                {
                    try
                    {
                        return fn(bw);
                    }
                    catch (OperationCanceledException)
                    {
                        SelsarexTelemetry.SendUiPing(UiActivityType.SdSfdcCaseStatus.ToString());
                        throw;
                    }
                }
                , OnCompleted
                , UpdateProgress);
        }


        /// <summary>
        /// Handles three kinds of progress state: null is the once-a-second heartbeat forwarded
        /// from UploadFile, a string is an operation label, and a double is the uploader's fraction
        /// of the file sent.
        /// </summary>
        void UpdateProgress(ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            // The heartbeat refreshes the remaining-time text from the last fraction, so the
            // estimate keeps moving between uploader reports; before the upload has started it
            // does nothing here.
            if (e.UserState == null && _UploadStartTime != null)
                UpdateProgressText(null);

            if (e.UserState is string)
            {
                // A string equal to the uploader's location is not shown as an operation; any
                // other label replaces the operation and clears the size and time texts.
                if (uploader == null || e.UserState.ToString() != uploader.Location)
                {
                    Operation = e.UserState.ToString();
                    
                    KbProgressText = "";
                    TimeRemaining = "";
                }
            }

            var d = e.UserState as double?;
            if (d != null)
            {
                if (_UploadStartTime == null)
                    _UploadStartTime = DateTime.Now;

                // Maps the fraction onto the last 88% of a 1000-step bar, because saving fills the
                // first 12%: a fraction of 0.5 gives 0.5*880+120 = 560, which is 56%.
                var p = (d * 880.0 + 120.0);
                BulletMessageBoxVM.UpdateProgressBar((ulong)p, 1000, View.Progress);
                UpdateProgressText(d);
            }
        }

        /// <summary>
        /// Builds the size and remaining-time texts off the UI thread and assigns them through
        /// InvokeUiThread; a null argument reuses the last known fraction. Any exception is caught
        /// and ignored, and the texts stay as they were.
        /// </summary>
        void UpdateProgressText(double? d_update)
        {
            try
            {
                double value = d_update ?? _LastUpdateValue ?? 0;
                if (d_update != null)
                    _LastUpdateValue = d_update;
                // Calls within 100 ms of the last refresh return here, after the fraction has been
                // stored, so the next refresh still uses it.
                if ((DateTime.Now - _LastTextUpdate).TotalMilliseconds <= 100)
                    return;

                _LastTextUpdate = DateTime.Now;
                // These locals shadow the properties. The UI-thread lambda copies them through
                // this., and a null local leaves its property unchanged.
                string KbProgressText = null;
                string TimeRemaining = null;

                if (value == 0)
                {
                    TimeRemaining = "";
                    KbProgressText = LtString.Format("SfdcUploadProgress_LT", 0, GetBytesReadable(_TotalSize));
                }
                else
                {
                    // Min keeps the shown size from going past the total when the fraction
                    // overshoots 1; a total of 0 shows 0 of 0.
                    var uploaded_size = Math.Min(_TotalSize, (ulong)(value * _TotalSize));
                    KbProgressText = LtString.Format("SfdcUploadProgress_LT", GetBytesReadable(uploaded_size)
                        , GetBytesReadable(_TotalSize));

                    var time_spent = (DateTime.Now - _UploadStartTime.Value).TotalMilliseconds;
                    // Remaining time is extrapolated linearly as spent/fraction minus spent. After
                    // 30 s at a fraction of 0.25 that gives 30*4-30 = 90 s, which is 1.5 minutes,
                    // so the minutes branch picks the one-minute text. Max(value, 0.0001) bounds
                    // the division and Max(..., 0) keeps the span from going negative.
                    var timespan = TimeSpan.FromMilliseconds(Math.Max(time_spent * (1.0 / Math.Max(value, 0.0001)) - time_spent , 0));

                    // The largest unit that reaches at least 1 wins; zero time remaining gives
                    // empty text.
                    if (timespan.TotalDays >= 1)
                        TimeRemaining = FormatTime(timespan.TotalDays,
                            "NDaysRemainingLC_LT", "OneDayRemainingLC_LT");
                    else if (timespan.TotalHours >= 1)
                        TimeRemaining = FormatTime(timespan.TotalHours,
                            "NHoursRemaining_LT", "OneHourRemaining_LT");
                    else if (timespan.TotalMinutes >= 1)
                        TimeRemaining = FormatTime(timespan.TotalMinutes,
                            "NMinutesRemaining_LT", "OneMinuteRemaining_LT");
                    else if (timespan.TotalSeconds > 0)
                        TimeRemaining = FormatTime(timespan.TotalSeconds,
                            "NSecondsRemaining_LT", "OneSecondRemaining_LT");
                    else
                        TimeRemaining = "";
                }

                Alvovio.Help.UI.UiProperties.Current.InvokeUiThread(() =>
                {
                    if (KbProgressText != null)
                        this.KbProgressText = KbProgressText;
                    if (TimeRemaining != null)
                        this.TimeRemaining = TimeRemaining;
                }, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Truncates to a whole count and picks the singular text for exactly 1 and the plural text
        /// otherwise: 2.9 hours gives 2 with the plural id. A negative count or a formatting error
        /// returns an empty string.
        /// </summary>
        string FormatTime(double value, string ltid_plural, string ltid_singular)
        {
            try
            {
                var quotient = (long)value;
                if (quotient >= 0)
                {
                    if (quotient == 1)
                        return LtString.Format(ltid_singular, quotient);
                    else
                        return LtString.Format(ltid_plural, quotient);
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Runs after the worker ends and turns the shared fields into the confirmation page's
        /// state. Cancellation and errors close the wizard. Otherwise the page starts as Problem
        /// with a generic label, the first matching branch below refines it, and the wizard moves
        /// to ConfirmUpload. A login failure answered with new credentials reruns the same worker
        /// instead and returns without changing page.
        /// </summary>
        void OnCompleted(RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                if (IsCaseCreated)
                    SendPing(SfdcResultType.CreateUploadCanceled);
                Parent.LogoutCloseWindow();
                return;
            }

            if (e.Error != null)
            {
                LtMessageBox.Show(LtString.Format("SaveException_LT", e.Error.Message));
                Parent.LogoutCloseWindow();
                return;
            }

            var view = Parent.View.ConfirmUploadPage.ViewModel;
            // The guidance page points at the saved file so the file can still be found after a
            // failed upload.
            Parent.View.FtpFailedGuidance.ViewModel.Location = SavedPath;

            view.Status = SdRptTbl.StatusType.Problem; // show Problem image in upload confirmation dialog
            view.Label = "UnspecifiedError_LT";
            view.Case = IsSfdcCase ? Case : null;

            // With no saved file none of these branches run, and the page keeps the generic
            // Problem label.
            if (SavedPath != null)
            {                
                if (uploader == null) // User canceled - save file dialog, or mft already uploaded
                {
                    // Case creation was requested but never finished before the run ended; the
                    // case number is blanked so the page shows none.
                    if (IsCreateCase && !IsCaseCreated)
                    {
                        view.Label = LtString.Format("SfdcCreateFailed_LT", UiNames.ThisApp);
                        view.Case = Case;
                        Case.CaseNumberInfo.CaseNumber = ""; // Don't show case number if create failed
                    }
                }
                else if (uploader.IsLoginFailed)
                {
                    // Reruns the same step with the entered credentials. The captured case_created
                    // flag and the already set SavedPath keep the rerun from creating the case or
                    // saving the file again.
                    if (GetCredentials())
                    {
                        _Worker.RunWorkerAsync();
                        return;
                    }
                    else if (IsCaseCreated)
                    {
                        view.Label = LtString.Format("SfdcUploadFailedCreateSucceeded_LT", 
                            UiNames.ThisApp);
                        view.IsFtpFailed = true;
                        SendPing(SfdcResultType.CreateFtpUploadFailed);
                    }
                    else
                        Parent.LogoutCloseWindow();
                }
                else if (!String.IsNullOrEmpty(uploader.Message))
                {
                    // The uploader's message becomes the second label and the upload is marked as
                    // failed; the main wording depends on whether the case exists.
                    view.Label2 = uploader.Message;
                    view.IsFtpFailed = true;
                    if (IsCaseCreated)
                    {
                        view.Label = LtString.Format("SfdcUploadFailedCreateSucceeded_LT",
                            UiNames.ThisApp);
                        SendPing(SfdcResultType.CreateFtpUploadFailed);
                    }
                    else
                        view.Label = LtString.Format("SfdcUploadFailed_LT",
                                UiNames.ThisApp);

                }
                else if (String.IsNullOrEmpty(UploadedPath))
                {
                    // An upload that ended without a location is reported only when a case was
                    // created; otherwise the generic label stays.
                    if (IsCaseCreated)
                    {
                        view.Label = LtString.Format("SfdcUploadFailedCreateSucceeded_LT",
                            UiNames.ThisApp);
                        view.IsFtpFailed = true;
                        SendPing(SfdcResultType.CreateFtpUploadFailed);
                    }
                }
                else if (IsSfdcCase && IsCreateCase && !IsCaseCreated)
                {
                    // The upload finished but case creation did not, so only a ping is sent and
                    // the page keeps the generic label.
                    SendPing(SfdcResultType.CreateCaseFailed);
                }
                else
                {
                    // The upload succeeded, so the page receives the remote location and both
                    // hashes.
                    view.Location = UploadedPath;
                    view.HashMD5 = md5;
                    view.HashSHA256 = sha256;

                    // In a case mode where the evidence note was not added, the page reports an
                    // attach failure and shows the FTP path so the file can be found.
                    if (IsSfdcCase && !IsCaseUpdated)
                    {
                        if (IsCreateCase)
                        {
                            view.Label = LtString.Format("SfdcAttachFailedCreateUploadSucceeded_LT",
                                UiNames.ThisApp);
                            SendPing(SfdcResultType.CreateFtpUploadFailed);
                        }
                        else
                        {
                            view.Label = LtString.Format("SfdcAttachFailedUploadSucceeded_LT",
                                UiNames.ThisApp);
                            SendPing(SfdcResultType.UploadCanceled);
                        }
                        view.Label2 = "SfdcAttachFailedUploadSucceeded2_LT";
                        view.ShowFtpPath = true;
                    }
                    else
                    {
                        view.Status = SdRptTbl.StatusType.OK; // show OK image in upload confirmation dialog
                        if (IsCreateCase)
                        {
                            view.Label = LtString.Format("SfdcCreateUploadSucceeded_LT", 40);
                            view.Label2 = "";
                            SendPing(SfdcResultType.CreateCaseSuccessful);
                        }
                        else
                        {
                            view.Label = IsSfdcCase ? "SfdcUploadSucceeded_LT" : "FileUploaded_LT";
                            view.Label2 = IsSfdcCase ? "" : "ReportFileLoc_LT";
                            if (IsSfdcCase)
                                SendPing(SfdcResultType.UploadCaseSuccessful);                            
                        }
                        view.ShowFtpPath = !IsSfdcCase;

                        // A saved .sdbz file is deleted only after full success; a failed delete
                        // is ignored.
                        if (Parent.DeleteSdbzOnSuccess && SavedPath.EndsWith(".sdbz"))
                        {
                            try
                            {
                                System.IO.File.Delete(SavedPath);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // After a successful delete the file is gone and this does nothing. In every other
            // outcome with this option set, the saved file is moved to the desktop.
            if (Parent.DeleteSdbzOnSuccess)
                MoveSdbzToDesktop();

            // The protocol name is shown in upper case, so Sftp becomes SFTP.
            if (uploader != null)
                Parent.View.ConfirmUploadPage.ViewModel.Protocol = uploader.Protocol.ToString().ToUpperInvariant();

            Parent.View.ConfirmUploadPage.ViewModel.UpdateUi();
            Parent.CurrentPage = SfdcUploadVM.Page.ConfirmUpload;
        }

        /// <summary>
        /// Moves the saved file to the desktop under the name returned by SdPath.ResolveCollision,
        /// then points SavedPath and the guidance page at the new path. An empty or missing path
        /// does nothing.
        /// </summary>
        void MoveSdbzToDesktop()
        {
            if (!String.IsNullOrEmpty(SavedPath)
                && System.IO.File.Exists(SavedPath))
            {
                var desktop_path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                var filename = System.IO.Path.GetFileName(SavedPath);
                var dest = Alvovio.Diag.Framework.Win.SdPath.ResolveCollision(desktop_path, filename);

                System.IO.File.Move(SavedPath, dest);
                SavedPath = dest;
                Parent.View.FtpFailedGuidance.ViewModel.Location = SavedPath;
            }
        }

        /// <summary>
        /// Sends a JSON telemetry ping with the outcome and the case's product and version; with no
        /// case, both product fields are null.
        /// </summary>
        void SendPing(SfdcResultType result)
        {
            new Alvovio.Help.Pings.JsonPing<SfdcResult>(new SfdcResult { Result = result, SfdcProduct = Case?.Product, SfdcProductVer = Case?.ProductVer }).Send();
        }

        /// <summary>
        /// Starts the create-case flow. It marks the page as create mode, sets IsSev1 only on the
        /// exact severity text, and runs a worker step that creates the case and then saves,
        /// uploads and attaches.
        /// </summary>
        internal void CreateCase(Alvovio.Diag.Framework.Sfdc.CaseCreate case_to_create, string company, string product,
            string version)
        {
            Label = "SfdcCreatingCaseWithEvidence_LT";
            IsCreateCase = true;
            IsSfdcCase = true;
            IsSev1 = case_to_create.Severity__c == "Severity 1";
            Parent.View.ConfirmUploadPage.ViewModel.IsCreate = true;
            UpdateIsoText();
            // Captured by the step, so a rerun after a login retry skips creating the case again.
            bool case_created = false;
            StartBackgroundWorker(bw =>
            {
                // When creation fails the step still returns true, and OnCompleted then sees
                // IsCreateCase without IsCaseCreated.
                if (case_created || CreateCase(case_to_create, bw, company, product, version))
                {
                    case_created = true;
                    IsCaseCreated = true;
                    SaveUploadAttach(bw);
                }
                return true;
            });
        }

        /// <summary>
        /// Creates the case on the session from the worker thread. The UI first shows the requested
        /// details, then the server's case with the local company, product, version, description
        /// and platform. A null result from the session returns false before the second update.
        /// </summary>
        bool CreateCase(Alvovio.Diag.Framework.Sfdc.CaseCreate case_to_create, BackgroundWorker bw, string company, string product, string version)
        {
            bw.ReportProgress(0, "CreatingCase_LT");

            // Update UI thread with new case
            Alvovio.Help.UI.UiProperties.Current.InvokeUiThread(() =>
            {
                Case = new SfdcCasesPageVM.CaseInfo(case_to_create)
                    {
                        CompanyName = company,
                        Product = product,
                        ProductVer = version
                    };
            }, true);

            var sfdccase = Parent.SfdcSession.CreateCase(case_to_create);
            if (sfdccase == null)
                return false;

            // Update UI thread with new case
            Alvovio.Help.UI.UiProperties.Current.InvokeUiThread(() =>
            {
                Case = new SfdcCasesPageVM.CaseInfo(sfdccase)
                {
                    CompanyName = company,
                    Product = product,
                    ProductVer = version,
                    Description = case_to_create.Description__c,
                    PlatformName = case_to_create.Platform__c + " " + case_to_create.Platform_Version__c
                };
            }, true);
            return true;
        }

        void UpdateCustomerInfo(CustomerInfo info)
        {
            // A blank case number leaves the customer's case field as it was.
            string case_num = Case.CaseNumberInfo.CaseNumber;
            if (case_num.Trim() != "")
                info.Case = case_num;
            // Values the customer already filled in win; the case values only fill blanks.
            info.Company = SelectFirstFilled(info.Company, Case.CompanyName);
            info.Issue = SelectFirstFilled(info.Issue, Case.Description, Case.Subject);
        }

        /// <summary>
        /// Returns the first argument that is non-empty after trimming, in trimmed form: (null, "
        /// ", " abc ") gives "abc", and all-blank input gives an empty string.
        /// </summary>
        string SelectFirstFilled(params string[] strs)
        {
            foreach (var item in strs)
            {
                var trimmed = (item ?? "").Trim();
                if (trimmed != "")
                    return trimmed;
            }
            return "";
        }

        /// <summary>
        /// Makes sure a saved file exists and records its size for the progress text. A file the
        /// parent already saved is reused, a path from an earlier run of this page is kept, and
        /// otherwise the document is saved to the parent's path with customer info filled from the
        /// case. Every return gives true.
        /// </summary>
        bool SaveFile(BackgroundWorker bw)
        {
            if (Parent.AlreadySaved)
            {
                SavedPath = Parent.SavePath;
                try
                {
                    // If the size cannot be read, _TotalSize keeps its previous value.
                    _TotalSize = (ulong)new System.IO.FileInfo(SavedPath).Length;
                }
                catch
                {
                }
                return true;
            }

            if (SavedPath != null)
                return true;

            SavedPath = null;
            string filename = App.Current.Sdb.FileNameInTemp;
            string savepath = Parent.SavePath;
            var info = Parent.CustomerInfo;
            UpdateCustomerInfo(info);
            bw.CheckForCancel();

            bw.ReportProgress(0, "SavingFile_LT");

            // Save
            Ui.AppUi.Current.Save(filename, savepath, info
                , (pos, range) => //progress
                {
                    // Scales saving into the first 12% of the bar, which matches the 12 reported
                    // when the upload starts: pos = range gives 3/25 = 0.12 of range.
                    // ulong.MaxValue passes through unscaled. Returning false once cancellation is
                    // pending stops the save.
                    if( pos!=ulong.MaxValue )
                        pos = (pos * 3) / 25;
                    BulletMessageBoxVM.UpdateProgressBar(pos, range, View.Progress);
                    return !bw.CancellationPending;
                });

            try
            {
                _TotalSize = (ulong)new System.IO.FileInfo(savepath).Length;
            }
            catch
            {
            }
            bw.CheckForCancel();

            SavedPath = savepath;
            // The document's contents are now on disk, so its dirty flag is cleared.
            App.Current.Sdb.IsDirty = false;
            return true;
        }

        /// <summary>
        /// Plain FTP upload without a case: it saves and uploads, and makes no case update.
        /// </summary>
        internal void UploadFtp()
        {
            Label = "SfdcUploadFileFtp_LT";
            IsSfdcCase = false;
            UpdateIsoText();
            StartBackgroundWorker(bw =>
            {
                if( SaveFile(bw) )
                    UploadFile(bw);
                return false;
            });
        }


        System.Net.NetworkCredential ftp_cred;
        SupportFtpUploader uploader;

        /// <summary>
        /// Asks for FTP or SFTP credentials, naming the server and protocol of the last upload
        /// attempt when there was one, and stores them for the next UploadFile. Returns false when
        /// the dialog yields no credential.
        /// </summary>
        bool GetCredentials()
        {
            string protocol = "FTP";
            string server = "ftp.support.example";
            if (uploader != null)
            {
                server = uploader.ServerDomainName;
                if (uploader.Protocol == SupportFtpUploader.UploadProtocol.Sftp)
                    protocol = "SFTP";
            }

            ftp_cred = PasswordRequestViewModel<System.Net.NetworkCredential>
                .ShowDialog(
                LtString.Format("FtpServer_LT", server, protocol).Translate()
                , LtString.Format("FtpCredentials_LT", protocol)
                , ValidateCredentials
                , "");
            return ftp_cred != null;
        }

        /// <summary>
        /// Wraps the entered name and password into a credential and accepts any input.
        /// </summary>
        bool ValidateCredentials(string username, string password, out System.Net.NetworkCredential cred)
        {
            cred = new System.Net.NetworkCredential(username, password);
            return true;
        }
        
        /// <summary>
        /// Uploads the saved file through a new SupportFtpUploader; when mft is set it uses MFT
        /// mode with the login page's name and password and the case number. It returns true only
        /// when the upload reports success without a login failure, after it stores the remote path
        /// and hex hashes. The uploader stays in the field so OnCompleted can read its message,
        /// login state and protocol.
        /// </summary>
        bool UploadFile(BackgroundWorker bw, bool mft = false)
        {
            UploadedPath = null;
            string localpath = Parent.SavePath;
            bw.ReportProgress(12, "UploadingFile_LT");

            // Heartbeat worker that reports once a second until it is cancelled; each report is
            // forwarded to the main worker as a null-state progress, which refreshes the
            // remaining-time text. The finally block cancels it whatever the upload outcome.
            var progressBackgroundWorker = Alvovio.Diag.Framework.SdBackgroundWorker.Do(
                w =>
                {
                    try
                    {
                        while (!w.CancellationPending)
                        {
                            w.ReportProgress(0);
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    catch { }
                },
                () => { },
                e =>
                    {
                        try
                        {
                            bw.ReportProgress(0, null);
                        }
                        catch { }
                    });

            try
            {
                // Evidence mode follows IsSfdcCase, and consumer mode is set when the enterprise
                // brand is not displayed.
                uploader = new SupportFtpUploader(bw)
                {
                    IsEvidenceUpload = IsSfdcCase,
                    UploadForConsumer = !Alvovio.Help.UI.UiProperties.Current.IsUiProductDisplayed(Help.ProductBrand.Enterprise)
                };

                if (mft)
                {
                    uploader.IsMftUpload = true;
                    uploader.MftUsername = Parent.View.LoginPage.ViewModel.Username;
                    uploader.MftPassword = new Alvovio.Diag.Framework.WinApi.SdSecureString(Parent.View.LoginPage.ViewModel.Password);
                    uploader.MftCaseNumber = Case.CaseNumberInfo.CaseNumber;            
                }

                if (uploader.UploadFileToSupport(localpath, ftp_cred,
                    Case.CaseNumberInfo.CaseNumber, Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode == Alvovio.Help.ProductBrand.Consumer) != UploadStatus.Success)
                {                    
                    // A failed upload checks for cancellation before it returns false.
                    bw.CheckForCancel();
                    return false;
                }
            }
            finally
            {
                progressBackgroundWorker.CancelAsync();
            }

            if (uploader.IsLoginFailed)
                return false;

            UploadedPath = uploader.Location;

            // Hashes become upper-case hex without dashes: the bytes AB 01 give "AB-01" from
            // BitConverter and then "AB01".
            if (uploader.HashMD5 != null)
                md5 = BitConverter.ToString(uploader.HashMD5).Replace("-", "");

            if(uploader.HashSHA256 != null)
                sha256 = BitConverter.ToString(uploader.HashSHA256).Replace("-", "");

            bw.CheckForCancel();
            return true;
        }

        /// <summary>
        /// MFT flow for an existing case: save, then upload in MFT mode. Success there counts as
        /// the case update, and no separate evidence note is added.
        /// </summary>
        internal void UploadMft()
        {
            Label = "SfdcUploadAttaching_LT";
            IsSfdcCase = true;
            UpdateIsoText();
            StartBackgroundWorker(bw =>
            {
                SaveUploadMft(bw);
                return true;
            });
        }

        void SaveUploadMft(BackgroundWorker bw)
        {
            if (SaveFile(bw) && UploadFile(bw, mft: true))
                IsCaseUpdated = true;
        }

        /// <summary>
        /// Attaches a new upload to an existing case: save, upload, then add the evidence note.
        /// </summary>
        internal void AttachToSfdc()
        {
            Label = "SfdcUploadAttaching_LT";
            IsSfdcCase = true;
            UpdateIsoText();
            StartBackgroundWorker(bw =>
            {
                SaveUploadAttach(bw);
                return true;
            });
        }

        /// <summary>
        /// Saves and uploads, then either records the evidence on the case or adds notes that
        /// explain the failure. An exception from either step posts a cancel or failure note on a
        /// separate worker and is rethrown, so this worker ends through the cancel or error path of
        /// OnCompleted.
        /// </summary>
        void SaveUploadAttach(BackgroundWorker bw)
        {
            bool uploaded = false;
            try
            {
                uploaded = SaveFile(bw) && UploadFile(bw);
            }
            catch (Exception ex)
            {
                SdBackgroundWorker.Do(() =>
                {
                    string msg, msg_eng;
                    if( ex is OperationCanceledException )
                        msg = msg_eng =  "SymDiag evidence upload canceled by user";
                    else
                    {
                        msg = "SymDiag evidence upload failed: ";
                        msg_eng = msg + LtStringEx.Translate(ex.Message, "en");
                    }
                    AttachNoteForUploadFailure(msg, msg_eng);
                });
                throw; // cancels BackgroundWorker
            }

            // Without an exception, the failure note carries the uploader's message translated to
            // English when there is one, and a generic text otherwise.
            if (uploaded)
                AttachEvidence(bw);
            else if (uploader != null && uploader.Message != null)
            {
                string str_eng = LtStringEx.Translate(uploader.Message, "en");
                AttachNoteForUploadFailure("SymDiag evidence upload failed: ", "SymDiag evidence upload failed: " + str_eng);
            }
            else
                AttachNoteForUploadFailure("SymDiag evidence upload failed", "SymDiag evidence upload failed");
        }

        /// <summary>
        /// Adds the evidence record to the case with the remote path, file name, description, user
        /// comment and hashes, and stores the session's result in IsCaseUpdated. An empty uploaded
        /// path throws instead of adding a record.
        /// </summary>
        bool AttachEvidence(BackgroundWorker bw)
        {
            bw.ReportProgress(100, "AddingNoteToCase_LT");
            if (String.IsNullOrEmpty(UploadedPath))
                throw new InvalidOperationException("Internal error: Uploaded path is null or empty");
            IsCaseUpdated = Parent.SfdcSession.AddEvidence(Case.Id, "Alvovio Diagnostic Tool evidence uploaded.", UploadedPath, UploadedFilename, GenerateEvidenceDescription(), Case.Comment, md5, sha256);
            return IsCaseUpdated;
        }

        /// <summary>
        /// Returns the last segment after '/', so "/in/123/report.sdbz" gives "report.sdbz"; a path
        /// without '/' comes back whole, and a null path gives null.
        /// </summary>
        string UploadedFilename
        {
            get
            {
                if (UploadedPath == null)
                    return null;

                var offset = UploadedPath.LastIndexOf('/');
                if (offset < 0)
                    return UploadedPath;
                return UploadedPath.Substring(offset + 1);
            }
        }

        [ Obsolete("Use AttachNote", false)]
        void AttachComment(string comment)
        {
            try
            {
                Parent.SfdcSession.AddComment(Case.Id, comment);
            }
            catch { }
        }

        /// <summary>
        /// When the case has a user comment, it is added as its own note before the failure note.
        /// </summary>
        void AttachNoteForUploadFailure(string title, string comment)
        {
            if (!Case.Comment.IsNullOrEmpty())
                AttachNote("User comment", Case.Comment);
            AttachNote(title, comment);
        }

        /// <summary>
        /// Adds a note to the case; any failure is ignored so the upload outcome is still reported.
        /// </summary>
        void AttachNote(string title, string comment)
        {
            try
            {
                Parent.SfdcSession.AddNote(Case.Id, title, comment);
            }
            catch { }
        }

        /// <summary>
        /// States an expiry six days from today, as a date only in yyyy-MM-dd form.
        /// </summary>
        string GenerateEvidenceDescription()
        {
            DateTime d = DateTime.Now.AddDays(6);
            var d2 = d.Date; // remove time of day
            string expiration = d2.ToString("yyyy-MM-dd");
            return "SymDiag evidence; expires " + expiration + " - Move to evidence server as soon as possible";
        }

        /// <summary>
        /// Formats a byte count with the largest binary unit it reaches and one decimal in the
        /// current culture: 1536 gives "1.5 KB", 500 gives "500.0 B", and 5,000,000 is about 4.77
        /// MB, shown as "4.8 MB".
        /// </summary>
        string GetBytesReadable(ulong length)
        {
            ulong KB = 1024;
            ulong MB = KB * 1024;
            ulong GB = MB * 1024;

            double size = length;
            string unit = "B";

            if (length >= GB)
            {
                size = Math.Round(((double)(length) / (double)GB), 2);
                unit = "GB";
            }
            else if (length >= MB)
            {
                size = Math.Round(((double)(length) / (double)MB), 2);
                unit = "MB";
            }
            else if (length >= KB)
            {
                size = Math.Round(((double)(length) / (double)KB), 2);
                unit = "KB";
            }

            return String.Format("{0:N1} {1}", size, unit);
        }
    }

    /// <summary>
    /// Base for the wizard's pages: it holds the parent wizard, each page's id, its worker and its
    /// action buttons.
    /// </summary>
    [System.ComponentModel.DesignerCategory("Code")]
    public abstract class SfdcSessionViewModel<T> : UserControlViewModel<T>,
                      ISfdcSessionViewModel where T:UserControl
    {
        protected SfdcSessionViewModel(T view) : base(view) { }

        public SfdcUploadVM Parent { get; set; }

        public abstract SfdcUploadVM.Page PageId { get; }

        protected SfdcBackgroundWorker _Worker;

        /// <summary>
        /// Cancels the page's running worker, if there is one, and returns it (null when none was
        /// started) so the caller can follow its end.
        /// </summary>
        public BackgroundWorker OnSessionClosed()
        {
            var w = _Worker;
            if (w != null)
                w.CancelAsync();
            return w;
        }

        /// <summary>
        /// Not set in this class, so ActionButtons returns null until a derived page assigns it.
        /// </summary>
        protected ButtonItem[] _Buttons;

        public virtual IEnumerable<ButtonItem> ActionButtons
        {
            get { return _Buttons; }
        }
        public virtual void Reset()
        {
        }
    }
}
