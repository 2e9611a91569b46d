/*
 * Abstract base for the home page SMR buttons. It holds the view model, an optional SmrScan with
 * its SmrItemFilters, and four localized texts. Subclasses supply the checkbox state, the image
 * and the click and close behaviour. The protected helpers act on the scan: CreateSmr builds the
 * SMR and may enable a reboot, IsScanOk asks the user before a rootkit scan, and SetFilterCounts
 * recounts the filters from the scan's program list. CheckBoxUpdated lets listeners react when
 * OnCheckBoxUpdated is called.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using System.Windows.Forms;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui {
    [Language.Localize]
    // Class used to display the Home Page SMR buttons. For example, SpecificProblemsButton
    // or WhatAreThey. 
    public abstract class SMRHomePageButton : NotifyPropertyChanged {
        public enum Page {
            Home = 0,
            ScanForRisk = 1,
            History = 2,
            Settings = 3
        }

        public ViewModel ViewModel { get; private set; }
        public LtString CheckBoxText1 { get; set; }
        public LtString CheckBoxText2 { get; set; }
        public LtString Info { get; set; }
        public LtString Title { get; set; }
        public SmrItemFilters SmrItemFilters { get; set; }
        public event EventHandler CheckBoxUpdated;

        /// <summary>
        /// Each read of this base version returns a new empty list; subclasses override it to
        /// supply the items to show.
        /// </summary>
        public virtual List<SmrItem> DisplayList {
            get {
                return new List<SmrItem>();
            }
        }

        public SmrScan SmrScan { get; private set; }

        public abstract bool HasCheckBox { get; }
        public abstract bool IsCheckBoxChecked { get; set; }
        public virtual bool IsCheckBoxEnabled { get { return true; } }
        public virtual string CheckBoxToolTip { get { return null; } }
        public abstract string ImageSource { get; }

        /// <summary>
        /// This constructor leaves SmrScan and SmrItemFilters null, so CreateSmr does nothing,
        /// while IsScanOk and SetFilterCounts read SmrScan and need the two-argument constructor.
        /// </summary>
        public SMRHomePageButton(ViewModel viewModel) {
            this.ViewModel = viewModel;
        }
        public SMRHomePageButton(ViewModel viewModel, SmrScan smrScan) : this(viewModel) {
            this.SmrScan = smrScan;
            this.SmrItemFilters = new SmrItemFilters();
        }

        /// <summary>
        /// Raises CheckBoxUpdated with null event args, and does nothing when no handler is
        /// attached.
        /// </summary>
        public void OnCheckBoxUpdated() {
            if (CheckBoxUpdated != null) {
                CheckBoxUpdated(this, null);
            }
        }
        /// <summary>
        /// Translates all four texts into the current language over one language database
        /// connection, so each of them must be set first.
        /// </summary>
        public void SetInitialTranslation() {
            var iso = App.Current.Iso;
            using (var dbLang = App.Current.OpenDbLang()) {
                CheckBoxText1.SetTranslation(iso, dbLang);
                CheckBoxText2.SetTranslation(iso, dbLang);
                Info.SetTranslation(iso, dbLang);
                Title.SetTranslation(iso, dbLang);
            }
        }

        public abstract void Clicked();
        public abstract void CloseButton();

        /// <summary>
        /// Asks the scan to create the SMR for this machine's id, and only when that returns true
        /// enables a reboot of the rootkit type.
        /// </summary>
        protected void CreateSmr() {
            if (SmrScan != null) {
                if (SmrScan.CreateSmr(App.Current.MachineId)) {
                    AppUi.Current.EnableReboot(AppUi.RebootType.SpeRootKit, true);
                }
            }
        }

        /// <summary>
        /// Returns false only when the scan is flagged as a rootkit scan and the user answers No;
        /// with no rootkit flag it returns true without asking.
        /// </summary>
        protected bool IsScanOk() {
            if (SmrScan.IsScanRootKit) {
                var result = LtMessageBox.Show(LtString.Format("SMRPage_IsScanRootKit_LT", System.Environment.NewLine), "SMRPage_SYVENORPowerEraser_LT", MessageBoxButtons.YesNo);
                if (result == DialogResult.No) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When the program list is null it returns before resetting, so the previous counts stay.
        /// Otherwise it resets the counts, then adds one count per program, keyed by the program's
        /// type and its status from LpaData.
        /// </summary>
        public void SetFilterCounts() {
            if (SmrScan.SmrProgramList == null) {
                return;
            }
            SmrItemFilters.ResetFilterCounts();
            foreach (var program in SmrScan.SmrProgramList) {
                SmrItemFilters.AddFilterCounts(program.Type, LpaData.GetProgramStatus(program));
            }
        }

    }
}
