/*
 * A dialog view model for editing notes about a cleanup run and, when allowed, creating a report
 * tied to a case number. The notes and the case number are stored through CtuHelper's SdVar
 * storage and loaded again at construction, which also fixes the title. Cancel, Save and Report
 * each close the window. Report also saves the notes, finds a case number from SFDC or by
 * prompting the user, and only then builds the report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.UI;

namespace Alvovio.Diag.QuavoTiaTools
{
    [Localize()]
    class CtuNotesVM : WindowViewModel<CtuNotes>, IWindowVMResult
    {
        /// <summary>
        /// Used only for the status text, and nothing in this class truncates or rejects longer
        /// notes.
        /// </summary>
        private const int MaxNoteSize = 2000;
        const string CtuNotesName = "CtuNotes";
        const string CaseNumberName = "CaseNumber";

        private string _caseId;

        FinalResultType _FinalResult;

        public CtuNotesVM()
        {
            // Because _caseId is still null here, the setter always stores this value, even when
            // it is empty.
            CaseId = CtuHelper.GetSdVar<string>(CaseNumberName) ?? String.Empty;
            Title = GetTitle();

            NoteText = CtuHelper.GetSdVar<string>(CtuNotesName) ?? String.Empty;

            // Overwrites the field directly, bypassing the setter, so CaseId holds the stored
            // value again, which may be null.
            _caseId = CtuHelper.GetSdVar<string>(CaseNumberName);
        }

        public CtuNotesVM(bool enableReport)
            : this()
        {
            CanReport = enableReport;
        }

        string CaseId
        {
            get
            {
                return _caseId;
            }
            set
            {
                // The incoming value must not be null, since Equals is called on it; it is stored
                // only when it differs from the current one.
                if (!value.Equals(_caseId))
                {
                    _caseId = value;
                    CtuHelper.SaveSdVar(this, CaseNumberName, _caseId);
                }
            }
        }

        public FinalResultType FinalResult
        {
            get
            {
                return _FinalResult;
            }
        }

        public LtString Title { get; private set; }

        private bool _canReport;
        public bool CanReport
        {
            get
            {
                return _canReport;
            }
            private set
            {
                _canReport = value;
                this.OnPropertyChanged("CanReport");
            }
        }

        public bool CanSave
        {
            get
            {
                // Relies on NoteText never being null, which the constructor ensures by falling
                // back to an empty string.
                return NoteText.Length > 0;
            }
        }

        string _noteText;
        public string NoteText
        {
            get
            {
                return _noteText;
            }
            set
            {
                _noteText = value;
                OnPropertyChanged("NoteText");
                OnPropertyChanged("StatusText");
                OnPropertyChanged("CanSave");
            }
        }

        public LtString StatusText
        {
            get
            {
                // Shows the current length against the limit, for example 120 and 2000.
                return LtString.Format("CTU_Notes_Status_Text_LT", _noteText.Length, MaxNoteSize);
            }
        }

        /// <summary>
        /// Cancel Button command
        /// </summary>
        public ICommand CancelButtonCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    this.Cancel();
                });
            }
        }

        private void Cancel()
        {
            base.CloseWindow();
        }

        /// <summary>
        /// Save Button  command
        /// </summary>
        public ICommand SaveButtonCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    this.SaveAndClose();
                });
            }
        }

        private void SaveAndClose()
        {
            SaveNotes();
            base.CloseWindow();
        }

        /// <summary>
        /// Report Button  command
        /// </summary>
        public ICommand ReportButtonCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    this.CreateReport();
                });
            }
        }

        /// <summary>
        /// The notes are saved and the window is closed first. A non-empty case number from SFDC
        /// replaces the stored one. The user is prompted only if no case number is known, and the
        /// report is skipped when the case number is still empty.
        /// </summary>
        private void CreateReport()
        {
            UiActivityType uiActivity = UiActivityType.CTUReportButtonTrigger;
            SelsarexTelemetry.SendUiPing(uiActivity.ToString());

            SaveNotes();

            // Want to close the window before starting the work, but because this
            // is a modal dialog, we can't start a background thread on the CommandButton
            // after the window is closed or the dialog won't be closed until the thread
            // finishes.
            base.CloseWindow();

            var caseNumber = SFDC.getCaseNumber();
            if (!String.IsNullOrEmpty(caseNumber))
            {
                CaseId = caseNumber;
            }

            //Will only prompt for Case ID is empty or null
            if (String.IsNullOrEmpty(CaseId))
            {
                var vm = ViewModelFactory.CreateViewModel<CaseIdVM>(new Dictionary<String, Object>()
                    {
                        {"CaseId", CaseId}
                    });
                // A confirmed dialog copies the entered case number back, and the CaseId setter
                // stores it.
                if (vm.ShowDialog().Value)
                {
                    CaseId = ((CaseIdVM)vm).CaseId;
                }
            }

            if (!String.IsNullOrEmpty(CaseId))
            {
                var reporter = new CtuReporter {CaseId = CaseId};
                reporter.CreateReport();
            }
        }

        /// <summary>
        /// Saves the entered notes in the CTU database.
        /// </summary>
        private void SaveNotes()
        {
            // Saving runs on a pool thread, so closing the window or starting the report does not
            // wait for it.
            ThreadPool.QueueUserWorkItem(o =>
                {
                    CtuHelper.SaveSdVar(this, CtuNotesName, this.NoteText);
                });
        }

        private LtString GetTitle()
        {
            // Without a case number the plain title resource is used; otherwise the case number is
            // formatted into the title.
            if (String.IsNullOrEmpty(CaseId))
            {
                return "CTU_Notes_Title_LT";
            }

            return LtString.Format("CTU_Notes_Title_With_Case_ID_LT", CaseId);
        }
    }
}
