/*
 * Builds a WPF wizard overlay in which steps hold ordered pages and navigation moves between
 * visible pages, crossing step boundaries when a step runs out. The overlay's SelectedPage reads
 * through two selections, the selected step in its step collection and that step's selected page,
 * and each page can veto leaving, arriving or cancelling. One page runs an analysis on a
 * BackgroundWorker, then adds a follow-up page and moves on. Another lets the user pick report
 * files, reads them in the background, and only afterwards prompts the user to resolve conflicts
 * against the merge model's report list. ButtonItem supplies bindable extra buttons for the
 * current page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Help;
using Alvovio.Help.DC;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace Alvovio.Diag.Ui.Net3 {

    // PsAnalyzingPageVm.cs
    public class PsAnalyzingPageVm<T> : WizardPageVM<PsAnalyzingPage> where T : ProactiveServicesPage, new() {
        /// <summary>
        /// Override of WizardPageVM property.
        /// </summary>
        public override bool IsVisible {
            get { return true; }
        }

        /// <summary>
        /// Override of WizardPageVM property.
        /// </summary>
        public override bool IsBackAllowed {
            // Returning false makes the overlay's CanNavigateBack false while this page is
            // selected, so the user cannot move away during the analysis; IsNextAllowed below does
            // the same for Next.
            get { return false; }
        }

        /// <summary>
        /// Override of WizardPageVM property.
        /// </summary>
        public override bool IsNextAllowed {
            get { return false; }
        }

        #region Progress

        /// <summary>
        /// Handlers are attached in OnLoaded and removed in AnalyzisDone, so each load of the page
        /// leaves exactly one set attached while the work runs.
        /// </summary>
        private readonly BackgroundWorker _Bw = new BackgroundWorker();
        private readonly Progress _Progress = new Progress();

        public Progress Progress => _Progress;

        #endregion

        private readonly string _ClassName;
        /// <summary>
        /// Assigned on the worker thread; the builder is given _Bw so it can report progress
        /// through the same worker.
        /// </summary>
        private ProactiveServiceFlowDoc _EnforcePsFlowDoc;

        public PsAnalyzingPageVm(WizardStep step, string className) : base(step) {
            _ClassName = className;
        }

        /// <summary>
        /// Override of WizardPageVM method. Called when the view is first loaded.
        /// </summary>
        protected override void OnLoaded() {
            // Progress is reset before the worker starts, so the increments made by
            // _Bw_ProgressChanged count up from a fresh state.
            Progress.Reset(ProgressModeType.Marquee, LtString.Format("Analyzing_LT"), 3, 1);
            // BackgroundWorker throws InvalidOperationException from ReportProgress unless this is
            // true, and from CancelAsync unless cancellation is supported.
            _Bw.WorkerReportsProgress = true;
            _Bw.WorkerSupportsCancellation = true;
            _Bw.DoWork += StartAnalyzis;
            _Bw.ProgressChanged += _Bw_ProgressChanged;
            _Bw.RunWorkerCompleted += AnalyzisDone;
            _Bw.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread; any exception thrown while building the document arrives
        /// in AnalyzisDone as e.Error rather than crashing the app.
        /// </summary>
        private void StartAnalyzis(object sender, DoWorkEventArgs e) {
            _EnforcePsFlowDoc = new ProactiveServiceFlowDoc(_Bw);
            _EnforcePsFlowDoc.CreateDoc(_ClassName);
        }

        /// <summary>
        /// BackgroundWorker raises this through the context captured by RunWorkerAsync, so the
        /// Progress update happens there; each report adds one step whatever percentage was passed.
        /// </summary>
        private void _Bw_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            Progress.Increment();
            OnPropertyChanged("Progress");
        }

        /// <summary>
        /// Handlers are detached before anything else, so a failed run can be started again by a
        /// later OnLoaded without handlers piling up. On error the message is shown and the page
        /// stays open; only success calls Close.
        /// </summary>
        private void AnalyzisDone(object sender, RunWorkerCompletedEventArgs e) {
            _Bw.DoWork -= StartAnalyzis;
            _Bw.ProgressChanged -= _Bw_ProgressChanged;
            _Bw.RunWorkerCompleted -= AnalyzisDone;

            if (e.Error != null) {
                LtMessageBox.Show(e.Error.Message, MessageBoxButtons.OK);
                return;
            }

            Close(this);
        }

        protected override void OnClosed() {
            // The new() constraint on T is what allows the follow-up page to be built here with no
            // arguments.
            T page = new T();
            AppUi3.Current.AddPage(page);
            Wizard.MoveNext();
            AppUi3.Current.Navigate(page.Name);
        }
    }

    // SelectReportsToMerge.xaml.cs
    public partial class SelectReportsToMerge : UserControl {
        public SelectReportsToMerge() {
            InitializeComponent();
        }
    }

    // SelectReportsToMergeStep.cs
    public class SelectReportsToMergeStep : WizardStep {
        private MergeReportsModel _Model;
        internal SelectReportsToMergeVM ViewModel { get; private set; }

        /// <summary>
        /// The view model is built without a step, so AddPage assigns this step to it; that is what
        /// lets its Wizard property resolve.
        /// </summary>
        public SelectReportsToMergeStep(WizardOverlayVM dialog, MergeReportsModel model) : base(dialog) {
            _Model = model;
            Title = model.SelectReportsPageTitle;
            ViewModel = new SelectReportsToMergeVM(model);
            AddPage(ViewModel);
        }
    }

    // SelectReportsToMergeVM.cs
    internal class SelectReportsToMergeVM : WizardPageVM<SelectReportsToMerge> {
        /// <summary>
        /// One pending decision produced by Update on the background thread and carried out later
        /// by Do on the UI thread. Target is set when the file's database matched a report that
        /// already has data, and is null when no report matched.
        /// </summary>
        private class MergeOp {
            MergeReportsModel _Model;

            public MergeOp(MergeReportsModel model) {
                _Model = model;
            }

            public MergeReportsModel.Report Target { get; set; }
            public MergeReportsModel.Report Replacement { get; set; }
            public bool IsReplacement { get { return Target != null; } }
            public bool IsNoMatch { get { return Target == null; } }

            /// <summary>
            /// With no match the user first confirms merging the file at all, then picks a report
            /// in a dialog; answering No, closing the dialog without a true result, or selecting
            /// nothing leaves the model unchanged. With a match the user only confirms replacing
            /// the named report.
            /// </summary>
            public void Do() {
                if (IsNoMatch) {
                    if (LtMessageBox.Show(LtString.Format(_Model.SdbzDoesNotMatchPrompt,
                     Path.GetFileName(Replacement.File)),
                     MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                    var selectDlg = new SelectReportToMergeAsVm(_Model);
                    if (selectDlg.ShowDialog() != true)
                        return;
                    // The as cast yields null when nothing is selected, which the next check
                    // treats as a cancel.
                    var mergeAs = selectDlg.View.ListView.SelectedItem
                     as MergeReportsModel.Report;
                    if (mergeAs == null)
                        return;
                    mergeAs.ReplaceFrom(Replacement);
                }
                else {
                    if (PromptToReplace(Target.Name))
                        Target.ReplaceFrom(Replacement);
                }
            }

            /// <summary>
            /// Any result other than the "Yes_LT" label counts as a refusal.
            /// </summary>
            private bool PromptToReplace(string name) {
                var choice = LtMessageBox.Show(LtString.Format(_Model.ReplaceSdbzPrompt, name),
                 null, "Yes_LT", "No_LT");
                return choice == "Yes_LT";
            }
        }

        private MergeReportsModel _Model;

        public SelectReportsToMergeVM(MergeReportsModel model) {
            _Model = model;
        }

        /// <summary>
        /// The same collection object as the model's, which SelectReportToMergeAsVm also exposes,
        /// so both views list the same reports.
        /// </summary>
        public ObservableCollection<MergeReportsModel.Report> Reports {
            get { return _Model.Reports; }
        }

        /// <summary>
        /// A new command is built on each read. After the file dialog returns true, the window is
        /// disabled and the files are read by the first delegate, which only collects decisions
        /// into ops; the second delegate disposes the wait cursor, runs every decision, which may
        /// prompt, and re-enables the window.
        /// </summary>
        public ICommand BrowseCmd {
            get {
                return new RelayCommand(o => {
                    var openFile = new Microsoft.Win32.OpenFileDialog {
                        CheckFileExists = true,
                        CheckPathExists = true,
                        Multiselect = true,
                        Filter = SaveFormat.FilterString(SaveFormats.AllFiles)
                    };

                    var result = openFile.ShowDialog(FindWindow(View));
                    if (result == true) {
                        var cursor = new SdWaitCursor();
                        try {
                            FindWindow(View).IsEnabled = false;
                            var ops = new List<MergeOp>();
                            SdBackgroundWorker.Do(() => {
                                foreach (var file in openFile.FileNames)
                                    Update(file, ops);
                            }, e => {
                                cursor.Dispose();
                                foreach (var op in ops)
                                    op.Do();
                                FindWindow(View).IsEnabled = true;
                            });
                        }
                        catch {
                            cursor.Dispose();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Walks up the visual tree until it reaches a Window. Example: a view inside a Grid inside
        /// a Window goes view, Grid, Window. It returns null when no ancestor is a Window, such as
        /// a view not yet shown.
        /// </summary>
        private Window FindWindow(DependencyObject obj) {
            while (!(obj is Window)) {
                obj = VisualTreeHelper.GetParent(obj);
                if (obj == null)
                    return null;
            }
            return obj as Window;
        }

        /// <summary>
        /// Called on the background thread, so it shows no UI and defers every question to a
        /// MergeOp. A file that cannot be constructed, opened or copied to temp is skipped without
        /// a message.
        /// </summary>
        private void Update(string file, List<MergeOp> ops) {
            ReportFile reportFile;
            try {
                reportFile = new ReportFile(file, true);
            }
            catch {
                return;
            }
            if (!reportFile.TryOpenFile())
                return;
            if (!reportFile.TryCopySdbToTemp(null, false))
                return;

            var sdbFile = new SdbFile(true);
            // The database is read from the temp copy, while the original path is passed along
            // with it.
            sdbFile.ReadAsSecondary(reportFile.SdbFileInTemp, file, null);

            // The database is opened only to find the matching report and is disposed afterwards;
            // the ops keep the SdbFile, not the open database.
            using (var db = sdbFile.OpenDb()) {
                var report = _Model.FindReportForDb(db);
                // A matched report with no data yet is filled in directly without a prompt; only a
                // missing match or an existing report with data becomes a MergeOp.
                if (report == null)
                    ops.Add(new MergeOp(_Model) {
                        Replacement = new ReportToMerge {
                            ReportFile = reportFile,
                            File = file,
                            SdbFile = sdbFile,
                            IsCurrentSdbz = false
                        }
                    });
                else if (report.SdbFile != null)
                    ops.Add(new MergeOp(_Model) {
                        Target = report,
                        Replacement = new ReportToMerge {
                            ReportFile = reportFile,
                            File = file,
                            SdbFile = sdbFile,
                            IsCurrentSdbz = false
                        }
                    });
                else {
                    report.ReportFile = reportFile;
                    report.File = file;
                    report.SdbFile = sdbFile;
                }
            }
        }

        public string Header {
            get { return _Model.SelectReportsPageHeader; }
        }

        public string Column1Header {
            get { return GetColumnHeader(0); }
        }

        public string Column2Header {
            get { return GetColumnHeader(1); }
        }

        public bool IsColumn2Visible {
            get { return !string.IsNullOrEmpty(Column2Header); }
        }

        /// <summary>
        /// Returns null when the model is missing or has too few columns. Example: with one column
        /// configured, index 1 gives null, so IsColumn2Visible is false and the second column is
        /// hidden.
        /// </summary>
        private string GetColumnHeader(int index) {
            if (_Model == null || _Model.SelectReportsTableColumns.Length <= index)
                return null;
            return _Model.SelectReportsTableColumns[index];
        }

        public override bool IsVisible {
            get { return true; }
        }
    }

    // SelectReportToMergeAs.xaml.cs
    public partial class SelectReportToMergeAs : Window {
        public SelectReportToMergeAs() {
            InitializeComponent();
        }
    }

    // SelectReportToMergeAsVm.cs
    public class SelectReportToMergeAsVm : WindowViewModel<SelectReportToMergeAs> {
        MergeReportsModel _Model;

        public SelectReportToMergeAsVm(MergeReportsModel model) {
            _Model = model;
        }

        public string Title { get { return UiNames.ThisApp; } }

        public ObservableCollection<MergeReportsModel.Report> Reports {
            get { return _Model.Reports; }
        }

        /// <summary>
        /// DialogResult is set to true before closing; MergeOp.Do treats any other result as a
        /// cancel and then reads the selection from the view's ListView.
        /// </summary>
        public ICommand SelectCmd {
            get {
                return new RelayCommand(o => {
                    View.DialogResult = true;
                    View.Close();
                });
            }
        }
    }

    // SpinnerOverlay.xaml.cs
    public partial class SpinnerOverlay : UserControl {
        public SpinnerOverlay() {
            InitializeComponent();
        }
    }

    // SpinnerOverlayVM.cs
    public class SpinnerOverlayVM : OverlayViewModel<SpinnerOverlay> {
    }

    // ButtonItem.cs
    public class ButtonItem : DependencyObject {
        /// <summary>
        /// Dependency properties so the button bar can bind to them: Label has no default (null),
        /// Enabled and Visible default to true through their metadata, and Default is false.
        /// Command is a plain property, so changing it raises no notification.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(ButtonItem));
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(ButtonItem), new PropertyMetadata(true));
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ButtonItem), new PropertyMetadata(true));
        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register("Default", typeof(bool), typeof(ButtonItem));

        public string Label {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool Enabled {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        public bool Visible {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public bool Default {
            get { return (bool)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }

        public ICommand Command { get; set; }
    }

    // SecondaryButtonItem.cs
    public class SecondaryButtonItem : ButtonItem {
    }

    // WizardOverlay.xaml.cs
    public partial class WizardOverlay : UserControl {
        public WizardOverlay() {
            InitializeComponent();
        }
    }

    // WizardOverlayVM.cs
    public class WizardOverlayVM : OverlayViewModel<WizardOverlay> {
        /// <summary>
        /// The constructor puts one of these into CancelButtonLabel depending on isCancelExit.
        /// </summary>
        internal const string CancelButtonExitStr = "Exit_LT";
        internal const string CancelButtonCancelStr = "Cancel_LT";

        WizardStepCollection _Steps = new WizardStepCollection();

        private string _CancelButtonLabel;
        private bool _IsGrayed;

        public WizardOverlayVM(bool isCancelExit = false) {
            IsCancelExit = isCancelExit;
            CancelButtonLabel = IsCancelExit ? CancelButtonExitStr : CancelButtonCancelStr;
            // SelectedPage is computed from Steps.SelectedItem, so a change of the selected step
            // is forwarded as a SelectedPage change.
            Steps.PropertyChanged += Steps_PropertyChanged;
        }

        void Steps_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "SelectedItem")
                OnPropertyChanged("SelectedPage");
        }

        public WizardStepCollection Steps { get { return _Steps; } }

        /// <summary>
        /// The setter selects the page within its own step first and then the step, so when the
        /// step change is announced, SelectedPage already resolves to the new page. The value and
        /// its Step must not be null, or this throws.
        /// </summary>
        public IWizardPage SelectedPage {
            get {
                var step = Steps.SelectedItem;
                return step == null ? null : step.SelectedPage;
            }
            set {
                value.Step.SelectedPage = value;
                Steps.SelectedItem = value.Step;
            }
        }

        /// <summary>
        /// These properties are all computed from the selected page and raise no notifications of
        /// their own, so NavigateTo calls this after every attempt to refresh the bindings.
        /// </summary>
        protected internal void RefreshUi() {
            OnPropertyChanged("CanNavigateBack");
            OnPropertyChanged("CanNavigateNext");
            OnPropertyChanged("IsCancelShown");
            OnPropertyChanged("AddButtons");
            OnPropertyChanged("NextButtonLabel");
            OnPropertyChanged("IsRebootShown");
        }

        public bool CanNavigateBack {
            get {
                return SelectedPage != null && SelectedPage.IsBackAllowed &&
                 PreviousVisiblePage != null;
            }
        }

        /// <summary>
        /// False on the last visible page, because NextVisiblePage is null there, and also while
        /// the current page disallows Next.
        /// </summary>
        public bool CanNavigateNext {
            get {
                return SelectedPage != null && SelectedPage.IsNextAllowed &&
                 NextVisiblePage != null;
            }
        }

        public bool IsCancelExit { get; set; }

        /// <summary>
        /// With no page selected, Cancel is shown.
        /// </summary>
        public bool IsCancelShown {
            get {
                return SelectedPage == null || SelectedPage.IsCancelShown;
            }
        }

        public bool IsRebootShown {
            get {
                return SelectedPage != null && SelectedPage.IsRebootShown;
            }
        }

        /// <summary>
        /// Each command property builds a fresh RelayCommand on every read.
        /// </summary>
        public ICommand RebootCmd { get { return new RelayCommand(o => SdRebooter.ExitWindows()); } }

        public ICommand NextCmd { get { return new RelayCommand(o => MoveNext()); } }

        public ICommand BackCmd { get { return new RelayCommand(o => MovePrevious()); } }

        /// <summary>
        /// Passes no button type; with no page selected yet, only the target page's
        /// ConfirmNavigateTo is asked.
        /// </summary>
        public void MoveFirst() {
            NavigateTo(FirstVisiblePage, null);
        }

        /// <summary>
        /// When no later visible page exists, NavigateTo receives null, closes the overlay and
        /// calls OnWizardComplete, provided the current page confirms leaving.
        /// </summary>
        public void MoveNext() {
            NavigateTo(NextVisiblePage, WizardButton.Type.Next);
        }

        public void MovePrevious() {
            NavigateTo(PreviousVisiblePage, WizardButton.Type.Back);
        }

        /// <summary>
        /// Page navigation runs in this order: the current page confirms leaving, then the new page
        /// confirms arrival, then the selection changes. If either page refuses, the current page
        /// gets OnNavigationCanceled and stays selected. With no page selected yet (a new wizard)
        /// the target is selected once it confirms arrival. Nothing happens when the target is
        /// already the current page. RefreshUi still runs in every case.
        /// </summary>
        protected void NavigateTo(IWizardPage newpage, WizardButton.Type? buttonType) {
            var oldPage = SelectedPage;
            if (oldPage == null) {
                if (newpage != null && newpage.ConfirmNavigateTo())
                    SelectedPage = newpage;
            }
            else if (oldPage != newpage) {
                if (oldPage.ConfirmNavigateFrom(buttonType)) {
                    // Leaving past the last page closes the overlay before OnWizardComplete runs;
                    // the old page stays selected.
                    if (newpage == null) {
                        Close(this);
                        OnWizardComplete();
                    }
                    else if (newpage.ConfirmNavigateTo())
                        SelectedPage = newpage;
                    else
                        oldPage.OnNavigationCanceled();
                }
                else
                    oldPage.OnNavigationCanceled();
            }
            RefreshUi();
        }

        /// <summary>
        /// Scans steps in order and takes the first page that is visible. Example: step A with only
        /// hidden pages, step B with b1 hidden and b2 visible gives b2.
        /// </summary>
        public IWizardPage FirstVisiblePage {
            get {
                foreach (var step in Steps) {
                    var page = step.FirstVisiblePage;
                    if (page != null)
                        return page;
                }
                return null;
            }
        }

        /// <summary>
        /// Tries the next visible page within the selected step, then the first visible page of the
        /// next visible step. Example: step A with a1 selected and a2 hidden, then step B with b1
        /// visible, gives b1; null when no step is selected or nothing follows.
        /// </summary>
        public IWizardPage NextVisiblePage {
            get {
                var step = Steps.SelectedItem;
                if (step == null)
                    return null;
                var page = step.NextVisiblePage;
                if (page != null)
                    return page;

                step = Steps.NextVisibleStep;
                if (step == null)
                    return null;
                return step.FirstVisiblePage;
            }
        }

        /// <summary>
        /// Mirrors NextVisiblePage, but falls back to the previous step's last visible page, so
        /// moving back lands on the end of that step.
        /// </summary>
        public IWizardPage PreviousVisiblePage {
            get {
                var step = Steps.SelectedItem;
                if (step == null)
                    return null;
                var page = step.PreviousVisiblePage;
                if (page != null)
                    return page;

                step = Steps.PreviousVisibleStep;
                if (step == null)
                    return null;
                return step.LastVisiblePage;
            }
        }

        public IEnumerable<ButtonItem> AddButtons {
            get {
                var view = SelectedPage;
                return view == null ? null : view.AddButtons;
            }
        }

        /// <summary>
        /// Falls back to "Next_LT" when no page is selected or the page returns null.
        /// </summary>
        public string NextButtonLabel {
            get {
                var view = SelectedPage;
                return (view == null ? null : view.NextButtonLabel) ?? "Next_LT";
            }
        }

        public string CancelButtonLabel {
            get { return _CancelButtonLabel; }
            set {
                _CancelButtonLabel = value;
                OnPropertyChanged("CancelButtonLabel");
            }
        }

        public bool WasCanceled { get; set; }

        /// <summary>
        /// WasCanceled is set before Close, so it already reads true while the overlay closes; a
        /// page returning false from ConfirmCancel keeps the wizard open.
        /// </summary>
        public ICommand CancelCmd {
            get {
                return new RelayCommand(o => {
                    if (SelectedPage == null || SelectedPage.ConfirmCancel()) {
                        WasCanceled = true;
                        Close(this);
                    }
                });
            }
        }

        /// <summary>
        /// Override of OverlayViewModel method. 
        /// Called when app is exited to determine whether to exit. 
        /// </summary>
        public override bool ConfirmExit() {
            // If the wizard page has its own exit processing, use that.
            var oldPage = SelectedPage;
            // With no page selected, exiting is allowed.
            return oldPage == null || oldPage.ConfirmExit();
        }

        public bool IsGrayed {
            get { return _IsGrayed; }
            // Raises a change notification on every set, even when the value is unchanged.
            set {
                _IsGrayed = value;
                OnPropertyChanged("IsGrayed");
            }
        }

        /// <summary>
        /// Runs each visible step's pages without navigation or confirmation calls;
        /// WizardStep.RunSilent also skips hidden pages.
        /// </summary>
        public void RunSilent() {
            foreach (var step in Steps) {
                if (step.IsVisible)
                    step.RunSilent();
            }
        }

        /// <summary>
        /// Called when the Next button of the last page is clicked.
        /// </summary>
        protected virtual void OnWizardComplete() { }
    }

    // WizardPageVM.cs
    public abstract class WizardPageVM<T> : UserControlViewModel<T>, IWizardPage, ISelectable where T : UserControl {
        private bool _IsSelected;

        public abstract bool IsVisible { get; }

        #region Construction
        /// <summary>
        /// Only the constructor taking a WizardStep sets Step; pages built with the others have a
        /// null Step until WizardStep.AddPage assigns one.
        /// </summary>
        public WizardPageVM() {
        }

        public WizardPageVM(WizardStep step) {
            Step = step;
        }

        public WizardPageVM(T page)
         : base(page) {
        }
        #endregion Construction

        #region ISelectable

        /// <summary>
        /// IsSelected - true if the item is selected, false if it's not.
        /// </summary>
        public bool IsSelected {
            get { return _IsSelected; }
            set {
                SelectableItem.SetSelected(this, value, ref _IsSelected, Selected,
                 Deselected);
            }
        }

        /// <summary>
        /// Selected event.
        /// </summary>
        public event EventHandler Selected;
        /// <summary>
        /// Deselected event.
        /// </summary>
        public event EventHandler Deselected;
        #endregion ISelectable

        public virtual WizardStep Step { get; set; }

        /// <summary>
        /// Null until the page has a step, so Wizard-based calls such as MoveNext need the page
        /// added to a step first.
        /// </summary>
        public WizardOverlayVM Wizard {
            get { return Step == null ? null : Step.Wizard; }
        }

        public int Ordinal { get; set; }

        /// <summary>
        /// The overlay reads IsBackAllowed and IsNextAllowed together with the existence of a
        /// neighbouring visible page to decide whether the buttons can act.
        /// </summary>
        public virtual bool IsBackAllowed {
            get { return true; }
        }

        public virtual bool IsNextAllowed {
            get { return true; }
        }

        public virtual bool IsNextEnabled {
            get { return true; }
        }

        public virtual bool IsBackEnabled {
            get { return true; }
        }

        public virtual bool IsCancelShown {
            get { return true; }
        }

        public virtual bool IsRebootShown {
            get { return false; }
        }

        public virtual string NextButtonLabel {
            get { return "Next_LT"; }
        }

        public virtual IEnumerable<ButtonItem> AddButtons {
            get { return null; }
        }

        /// <summary>
        /// Returning false here or from ConfirmNavigateFrom keeps the current page selected and
        /// calls OnNavigationCanceled on it.
        /// </summary>
        public virtual bool ConfirmNavigateTo() {
            return true;
        }

        /// <summary>
        /// buttonType is Next from MoveNext, Back from MovePrevious and null from MoveFirst.
        /// </summary>
        public virtual bool ConfirmNavigateFrom(WizardButton.Type? buttonType) {
            return true;
        }

        public virtual void OnNavigationCanceled() { }

        public virtual void RunSilent() { }

        public virtual bool ConfirmCancel() {
            return true;
        }

        public virtual bool ConfirmExit() {
            return true;
        }

        /// <summary>
        /// Closing the main window, when there is one, takes the normal window-closing path;
        /// otherwise the app is shut down directly.
        /// </summary>
        protected void ExitApp() {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
                mainWindow.Close();
            else
                AppUi.Current.Shutdown();
        }
    }

    // WizardStep.cs
    public class WizardStep : SelectableItem {
        /// <summary>
        /// Starts false and is only ever turned on or recomputed from the pages' IsVisible, through
        /// AddPage and page_PropertyChanged.
        /// </summary>
        private bool _IsVisible;
        private int _Ordinal;
        private string _Title;
        WizardPageCollection _Pages = new WizardPageCollection();

        public WizardStep(WizardOverlayVM wizard) {
            Wizard = wizard;
            // The step forwards the page collection's SelectedItem changes as SelectedPage, which
            // the overlay in turn follows.
            Pages.PropertyChanged += Pages_PropertyChanged;
        }

        void Pages_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "SelectedItem")
                OnPropertyChanged("SelectedPage");
        }

        public WizardOverlayVM Wizard { get; private set; }

        public bool IsVisible {
            get { return _IsVisible; }
            // Raises a notification only when the value actually changes, so recomputing it after
            // each page change stays quiet when nothing flips.
            private set {
                if (_IsVisible != value) {
                    _IsVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public int Ordinal {
            get { return _Ordinal; }
            internal set {
                _Ordinal = value;
                OnPropertyChanged("Ordinal");
            }
        }

        public string Title {
            get { return _Title; }
            set {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        public WizardPageCollection Pages { get { return _Pages; } }

        public int CountVisiblePages {
            get {
                return Pages.Count((IWizardPage page) => page.IsVisible);
            }
        }

        public IWizardPage SelectedPage {
            get { return Pages.SelectedItem; }
            set {
                Pages.SelectedItem = value;
                OnPropertyChanged("SelectedPage");
            }
        }

        /// <summary>
        /// A page built without a step is given this one. While pages are being added, the step
        /// becomes visible as soon as any one page is visible. After that, every IsVisible change
        /// on any page recomputes the flag across all pages.
        /// </summary>
        protected void AddPage(IWizardPage page) {
            if (page.Step == null)
                page.Step = this;
            Pages.Add(page);
            IsVisible |= page.IsVisible;
            page.PropertyChanged += page_PropertyChanged;
        }

        /// <summary>
        /// Recomputes from every page. Example: p1 visible and p2 hidden, then p1 turns hidden, so
        /// no page is visible and the step becomes hidden.
        /// </summary>
        void page_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "IsVisible":
                IsVisible = Pages.TrueForAny((IWizardPage page) => page.IsVisible);
                break;
            }
        }

        /// <summary>
        /// Matches the exact runtime type only, so a subclass of T is not found; the first match in
        /// page order wins, and null means none.
        /// </summary>
        public IWizardPage FindPage<T>() where T : IWizardPage {
            var pageType = typeof(T);
            foreach (IWizardPage page in Pages) {
                if (page.GetType() == pageType)
                    return page;
            }
            return null;
        }

        public IWizardPage FirstVisiblePage {
            get {
                foreach (IWizardPage page in Pages) {
                    if (page.IsVisible)
                        return page;
                }
                return null;
            }
        }

        /// <summary>
        /// Scans every page and keeps the last visible one, or null when none is visible.
        /// </summary>
        public IWizardPage LastVisiblePage {
            get {
                IWizardPage lastVisiblePage = null;
                foreach (IWizardPage page in Pages) {
                    if (page.IsVisible)
                        lastVisiblePage = page;
                }
                return lastVisiblePage;
            }
        }

        /// <summary>
        /// Returns the first visible page after the selected one. Example: p1 selected, p2 hidden,
        /// p3 visible gives p3. With no selection no page matches, so the result is null.
        /// </summary>
        public IWizardPage NextVisiblePage {
            get {
                var nextPageIsIt = false;
                foreach (IWizardPage page in Pages) {
                    if (nextPageIsIt && page.IsVisible)
                        return page;
                    if (page == Pages.SelectedItem)
                        nextPageIsIt = true;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the last visible page seen before reaching the selected one. Example: p1
        /// visible, p2 hidden, p3 selected gives p1; null when the selected page is first or
        /// nothing is selected.
        /// </summary>
        public IWizardPage PreviousVisiblePage {
            get {
                IWizardPage previousPage = null;
                foreach (IWizardPage page in Pages) {
                    if (page == Pages.SelectedItem)
                        return previousPage;
                    if (page.IsVisible)
                        previousPage = page;
                }
                return null;
            }
        }

        /// <summary>
        /// Hidden pages are skipped, matching the navigation properties that only consider visible
        /// pages.
        /// </summary>
        internal void RunSilent() {
            foreach (IWizardPage page in Pages) {
                if (page.IsVisible)
                    page.RunSilent();
            }
        }
    }
}
