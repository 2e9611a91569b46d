/*
 * Drives a wizard page that turns product debug logging on or off around an issue reproduction,
 * with one instance built for each direction. Before the page is shown, ConfirmNavigateTo builds
 * the ordered action list and may ask the user to confirm it. OnLoaded then copies that list into
 * DebugActions and runs it with one background worker per action, and each worker's completion
 * callback starts the next one. A run ends in one of four ways: it moves to the next page, calls
 * AppUi.Current.Shutdown after a successful reboot action, stops with a Retry button after a
 * failure, or closes the dialog after a cancel. The previous and applied debug settings of the
 * checked products are written to the database, and ReloadDebugSettingsFromDb reads them back in a
 * later session.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for DebugActions.xaml
    /// </summary>
    public partial class DebugActions : UserControl
    {
        //--------------------------------------------------------------------------
        public DebugActions()
        {
            InitializeComponent();
        }
    }

    //--------------------------------------------------------------------------
    [Framework.Language.Localize]
    public class DebugActionsVM :
        ScanStepPageVM<DebugActions>
        ,ConfigureSystemDebugAction.IControlDebug
        ,RebootDebugAction.IDebugReboot
    {
        /// <summary>
        /// Filled by ConfirmNavigateTo and copied into DebugActions on load. It starts empty, so a
        /// load without a prior ConfirmNavigateTo queues nothing and moves straight on.
        /// </summary>
        List<DebugActionList.DebugActionListItem> _EnumeratedDebugActions = new List<DebugActionList.DebugActionListItem>();
        //--------------------------------------------------------------------------
        public DebugActionsVM(ReproduceStep step, bool is_enabling)
            : base(step)
        {
            _Step = step;
            // Retry is the only extra button, and AddButtons offers it only while no run is in
            // progress.
            _Buttons = new ButtonItem[] {
                new ButtonItem(){Label = "Retry_LT", Command = new RelayCommand(o=>Retry())}
            };
            // IsVisible mirrors ScanDialog.IsDebugConfigured, so the page re-raises IsVisible
            // whenever that property changes. OnClosed detaches this handler.
            ScanDialog.PropertyChanged += new PropertyChangedEventHandler(ScanDialog_PropertyChanged);

            _IsEnabling = is_enabling;
            // The page starts in the running state, so Next, Cancel and Retry stay hidden until
            // the first run completes.
            IsRunning = true;
        }
        //--------------------------------------------------------------------------
        [DependsOn("IsRunning")]
        public override IEnumerable<ButtonItem> AddButtons
        {
            get {return (IsRunning ? null : _Buttons);}
        }
        //--------------------------------------------------------------------------
        protected override void OnLoaded()
        {
            // The copy must come first, because PerformDebugActions queues DebugActions and not
            // the enumerated list.
            UpdateDebugActions();
            PerformDebugActions();
        }
        //--------------------------------------------------------------------------
        protected override void OnClosed()
        {
            // A newly built delegate still removes the earlier subscription, because delegate
            // equality compares the target and the method.
            ScanDialog.PropertyChanged -= new PropertyChangedEventHandler(ScanDialog_PropertyChanged);
        }
        //--------------------------------------------------------------------------
        void Retry()
        {
            // This re-queues the whole list, and PerformDebugAction skips the entries that already
            // passed.
            IsRunning = true;
            PerformDebugActions();
        }
        //--------------------------------------------------------------------------
        void ScanDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDebugConfigured")
            {
                OnPropertyChanged("IsVisible");
            }
        }
        //--------------------------------------------------------------------------
        public override bool IsVisible
        {
            get { return ScanDialog.IsDebugConfigured; }
        }
        //--------------------------------------------------------------------------
        public override bool IsBackAllowed
        {
            get { return false; }
        }
        //--------------------------------------------------------------------------
        public override string NextButtonLabel
        {
            get { return "ContinueAnyway_LT"; }
        }
        //--------------------------------------------------------------------------
        [DependsOn("IsRunning")]
        public override bool IsNextAllowed
        {
            get { return !IsRunning; }
        }
        //--------------------------------------------------------------------------
        [DependsOn("IsRunning")]
        public override bool IsCancelShown
        {
            get { return !IsRunning; }
        }
        //--------------------------------------------------------------------------
        public override bool ConfirmExit()
        {
            return ConfirmCancel(true);
        }
        //--------------------------------------------------------------------------
        public override bool ConfirmCancel()
        {
            return ConfirmCancel(false);
        }
        //--------------------------------------------------------------------------
        bool ConfirmCancel(bool exit_requested)
        {
            // Returning true lets the cancel go ahead at once. Returning false keeps the dialog
            // open while the disabling page restores the settings.
            if (!_IsEnabling)
            {
                // Don't be intrusive when disabling debug
                return true;
            }

            // While actions are running the request is only recorded and the page moves on once
            // they finish; when idle, MoveNext does it now. The disable page then runs its actions
            // with IsCanceling set, and DoCancel runs once they finish.
            _Step.IsCanceling = true;
            _Step.IsExiting = exit_requested;
            if (!IsRunning)
            {
                ScanDialog.MoveNext();
            }

            // Wait until the debug actions are done performing ...
            return false;
        }

        //--------------------------------------------------------------------------
        void DoCancel(bool exit)
        {
            // Only the disabling page's completion callback reaches this, after its actions have
            // run. The dialog is closed first, and the application exits only if the cancel came
            // from an exit request.
            ScanDialog.Close(this);
            if (exit)
            {
                ExitApp();
            }
        }
        //--------------------------------------------------------------------------
        public override bool ConfirmNavigateTo()
        {
            bool has_confirm_action;
            // The list is rebuilt on every navigation attempt, so it reflects the products checked
            // at that moment.
            _EnumeratedDebugActions = EnumerateDebugActions(out has_confirm_action);
            if (has_confirm_action)
            {
                var actions = _EnumeratedDebugActions.ConvertAll(action => action.Item);
                // The confirmation dialog is skipped on the disabling page and once rebooted for
                // debug, even when an action asks for confirmation.
                if (_IsEnabling && !IsRebootedForDebug)
                {
                    var dlg = new DebugActionDlgVM(actions, _IsEnabling);
                    var result = dlg.ShowDialog();
                    // ShowDialog returns a nullable bool, so a dismissed dialog (null) counts as a
                    // refusal and blocks navigation.
                    if(result != true)
                    {
                        return false;
                    }
                }
            }
            else if (!_IsEnabling && !_Step.IsCanceling)
            {
                // Don't be intrusive when not debugging and no reboot
                if(_Step.IsTimerCompleted)
                {
                    // Once the step's timer has completed, the disabling page proceeds without
                    // asking.
                    return true;
                }

                // Any answer other than Yes, including closing the box, keeps the user on the
                // current page.
                if (LtMessageBox.Show("DebugContinueConfirm_LT", UiNames.ThisApp, "Yes_LT", "No_LT") != "Yes_LT")
                {
                    return false;
                }
            }
            return true;
        }
        //--------------------------------------------------------------------------
        public override void OnNavigationCanceled()
        {
            // Clears the flags that ConfirmCancel set, so a later plain Next is not treated as a
            // cancel.
            _Step.IsCanceling = false;
            _Step.IsExiting = false;
        }
        //--------------------------------------------------------------------------
        bool _IsEnabling;
        public string ActionLabel
        {
            get {return LtString.Format("{1}...", _IsEnabling 
                        ? "EnablingProductDebugLogging_LT" 
                        : "DisablingProductDebugLogging_LT");}
        }
        //--------------------------------------------------------------------------
        ReproduceStep _Step;
        ButtonItem[] _Buttons;
        //--------------------------------------------------------------------------
        // Tasks the user is asked to confirm
        List<DebugActionList.DebugActionListItem> _DebugActions;
        public List<DebugActionList.DebugActionListItem> DebugActions
        {
            get { return _DebugActions; }
            set
            {
                _DebugActions = value;
                OnPropertyChanged("DebugActions");
            }
        }
        //--------------------------------------------------------------------------
        // Operation status
        bool _IsRunning;
        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                _IsRunning = value;
                OnPropertyChanged("IsRunning");
                // RefreshUi runs on every change, so the dialog's buttons, whose states depend on
                // IsRunning, are refreshed.
                ScanDialog.RefreshUi();
            }
        }

        [DependsOn("IsRunning", "ProgressText")]
        public Visibility ProgressVisibility
        {
            get
            {
                if (!IsRunning)
                {
                    // Not performing debug actions is not visible
                    return Visibility.Collapsed;
                }
                if(string.IsNullOrEmpty(ProgressText))
                {
                    // Performing debug action with no progress text, keep layout space, but not visible
                    return Visibility.Hidden;
                }

                // Performing debug action with progress text, both layout space and visible
                return Visibility.Visible;
            }
        }
        //--------------------------------------------------------------------------
        int _Progress;
        public int Progress
        {
            get { return _Progress; }
            set { _Progress = value; OnPropertyChanged("Progress"); }
        }
        //--------------------------------------------------------------------------
        string _ProgressText;
        public string ProgressText
        {
            get { return _ProgressText; }
            set { _ProgressText = value; OnPropertyChanged("ProgressText"); }
        }
        //--------------------------------------------------------------------------
        ScriptBackgroundWorker _worker;
        /// <summary>
        /// PerformDebugActions resets these flags and PerformDebugAction sets them on the worker.
        /// The completion callback reads them to decide how the run ends.
        /// </summary>
        bool _failed;
        bool _reboot;
        bool _RebootFailed;
        //--------------------------------------------------------------------------
        public ICommand RetryCmd
        {
            get
            {
                // Does the same as Retry. A new command object is built each time the property is
                // read.
                return new RelayCommand(o =>
                {
                    IsRunning = true;
                    PerformDebugActions();
                });
            }
        }
        //--------------------------------------------------------------------------
        public ICommand StopWaitingCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // Copied to a local because each completion callback replaces _worker with the
                    // next action's worker.
                    var wkr = _worker;
                    if (wkr != null && LtMessageBox.Show("ConfirmStopWaiting_LT", UiNames.ThisApp, "Yes_LT", "No_LT") == "Yes_LT")
                    {
                        // Requests cancellation on the worker of the action that is currently
                        // running.
                        wkr.CancelAsync();
                    }
                });
            }
        }
        //--------------------------------------------------------------------------
        void UpdateDebugActions()
        {
            // A new list instance keeps DebugActions separate from _EnumeratedDebugActions, and
            // the setter raises the change notification.
            DebugActions = new List<DebugActionList.DebugActionListItem>(_EnumeratedDebugActions);
        }
        //--------------------------------------------------------------------------
        ScriptBackgroundWorker StartSingleActionThread(Queue<DebugActionList.DebugActionListItem> action_queue)
        {
            // Captured before the worker starts, so the background body uses a fixed value for
            // this action.
            bool is_rebooted = ScanDialog.IsRebootedForDebug;
            // Each worker dequeues and runs a single action, and its completion handler starts the
            // next worker. Actions therefore run strictly in queue order and never in parallel.
            return ScriptBackgroundWorker.Do<bool>
            (
                bw =>
                {
                    if (action_queue.Count > 0)
                    {
                        var a = action_queue.Dequeue();
                        // After a debug reboot the enabling page enumerates its list again, and
                        // only the actions marked NeedsRunPostReboot run a second time.
                        if (is_rebooted && _IsEnabling && !a.NeedsRunPostReboot)
                        {
                            // Skip any debug actions that don't need to be run post reboot
                            return true;
                        }
                        return PerformDebugAction(a, bw);
                    }
                    return true;
                },
                e =>
                {
                    // Example: with three queued actions, if the first returns true then Count is
                    // 2 and a second worker starts. If the first returns false (a reboot or a
                    // stop-on-failure), the run ends here even though actions remain.
                    if (action_queue.Count > 0 && (bool)e.Result)
                    {
                        _worker = StartSingleActionThread(action_queue);
                    }
                    else
                    {
                        IsRunning = false;
                        if (_reboot)
                        {
                            // Queue a Windows Shutdown
                            AppUi.Current.Shutdown();
                            // At this point we should be going away.  We should not prompt post timer expired.
                            return;
                        }
                        else if (_failed)
                        {
                            // The run stops on this page. With IsRunning false, Retry and Continue
                            // Anyway become available. A failure that is not stop-on-failure still
                            // lets the remaining actions run before landing here.
                            IsRunning = false;
                            return;
                        }
                        else if (_Step.IsCanceling && !_IsEnabling)
                        {
                            // A cancel recorded by the enable page moves on below, so the disable
                            // page restores the settings before DoCancel runs here.
                            DoCancel(_Step.IsExiting);
                        }
                        else
                        {
                            // A normal completion advances the wizard, for example from the
                            // enabling page to the reproduce page.
                            ScanDialog.MoveNext();
                        }
                    }
                },
                e =>
                {
                    // A progress report without text keeps the last text shown, while the
                    // percentage is updated on every report.
                    if(e.UserState != null)
                    {
                        ProgressText = e.UserState.ToString();
                    }
                    Progress = e.ProgressPercentage;
                }
            );
        }
        //--------------------------------------------------------------------------
        // Returns true if the debug action was successful
        //         false if we should reboot and end
        //         false if the debug action failed and should be stopped
        bool PerformDebugAction(DebugActionList.DebugActionListItem action, ScriptBackgroundWorker bw)
        {
            // An action whose status is already Pass from an earlier run is not repeated, which is
            // how Retry resumes from the failed actions.
            if (action.Status == SdRptTbl.StatusType.Pass && !action.HasNotRun)
            {
                return true;
            }

            // Run executes on the worker thread and leaves its outcome in Status.
            action.Run(bw);

            // Warn counts as success, the same as Pass.
            if(action.Status == SdRptTbl.StatusType.Pass || action.Status == SdRptTbl.StatusType.Warn)
            {
                // If it's a reboot and we didn't have a failure with something earlier, reboot.
                if(action.IsReboot)
                {
                    // A successful reboot action ends the chain, and the completion callback then
                    // shuts down instead of moving on.
                    _reboot = true;
                    return false;
                }
            }
            else
            {
                // The failure is recorded even when the chain continues, so the run ends in the
                // failed state after the last action.
                _failed = true;
                // Failure
                if(action.IsStopOnFailure)
                {
                    return false;
                }
            }

            return true;
        }
        //--------------------------------------------------------------------------
        void PerformDebugActions()
        {
            // Clears the outcome of any previous attempt before a new run starts.
            _failed = false;
            _reboot = false;
            var action_queue = new Queue<DebugActionList.DebugActionListItem>(DebugActions);
            if (action_queue.Count == 0)
            {
                // No more to do, done
                ScanDialog.MoveNext();
                return;
            }

            _worker = StartSingleActionThread(action_queue);
        }
        //--------------------------------------------------------------------------
        List<DebugActionList.DebugActionListItem> EnumerateDebugActions(out bool needs_confirmation)
        {
            if (_IsEnabling)
            {
                return EnumerateEnableDebugActions(out needs_confirmation);
            }
            else
            {
                return EnumerateDisableDebugActions(out needs_confirmation);
            }
        }
        //--------------------------------------------------------------------------
        List<DebugActionList.DebugActionListItem> EnumerateEnableDebugActions(out bool needs_confirmation)
        {
            needs_confirmation = false;

            var pre_reboot = new List<IDebugActionItem>();
            var post_reboot = new List<IDebugActionItem>();
            
            var all = new List<IDebugActionItem>();

            // The system-wide configure action always comes first.
            var debug_queue = new List<IDebugActionItem>()
            {
                new ConfigureSystemDebugAction(this, true) 
            };

            foreach(var model in SelectedDebugModels)
            {
                var actions = model.DebugActionsOn;
                if (actions != null)
                {
                    foreach(var action in actions)
                    {
                        all.Add(action);

                        // An action can go into both, one or neither of the pre- and post-reboot
                        // lists, while all keeps every action.
                        if(action.IsPreReboot())
                        {
                            pre_reboot.Add(action);
                        }

                        if(action.IsPostReboot())
                        {
                            post_reboot.Add(action);
                        }

                        needs_confirmation = needs_confirmation || action.ConfirmationRequired;
                    }
                }
            }

            // The setup action is added only to the post-reboot part, so in the reboot ordering it
            // runs after RebootDebugAction.
            if(SelectedDebugModels.TrueForAny(m => m.IsRebootExpected))
            {
                // Must reboot for debug, so pre-reboot everything
                var setup_for_reboot = new DebugRebootSetupAction(
                    () =>
                    {
                        ConfigureAndSaveScanSettings();
                    }
                );
                all.Add(setup_for_reboot);
                post_reboot.Add(setup_for_reboot);
            }

            // Example: with one pre-reboot action A, one post-reboot action B, a required reboot
            // and a model expecting one, the queue is Configure, A, RebootDebugAction, B, setup.
            // Without a reboot it is Configure followed by everything in all. In the reboot
            // ordering, an action marked neither pre- nor post-reboot is not queued.
            if(DebugRequiresReboot ||
               ScanDialog.IsRebootedForDebug)
            {
                debug_queue.AddRange(pre_reboot);
                debug_queue.Add(new RebootDebugAction(this));
                debug_queue.AddRange(post_reboot);
            }
            else
            {
                debug_queue.AddRange(all);
            }

            // A needed reboot forces the confirmation on the enabling page, and
            // DebugRequiresReboot is already false after a debug reboot.
            needs_confirmation = needs_confirmation || DebugRequiresReboot;

            return debug_queue.ConvertAll(action => new DebugActionList.DebugActionListItem(action));            
        }
        //--------------------------------------------------------------------------
        List<DebugActionList.DebugActionListItem> EnumerateDisableDebugActions(out bool needs_confirmation)
        {
            needs_confirmation = false;

            // Disabling starts with the system-wide action set to off, then adds each model's off
            // actions in product order.
            var debug_queue = new List<IDebugActionItem>()
            {
                new ConfigureSystemDebugAction(this, false) 
            };

            foreach (var pm in SelectedDebugModels)
            {
                var actions = pm.DebugActionsOff;
                if(actions != null)
                {
                    foreach (var action in actions)
                    {
                        debug_queue.Add(action);
                        needs_confirmation = needs_confirmation || action.ConfirmationRequired;
                    }
                }
            }

            if(SelectedDebugModels.TrueForAny(m => m.IsRebootExpected))
            {
                // If we reboot for debug, we should reboot to disable
                var cancel_reboot = new DebugRebootCancelAction();
                // Added last, so the cancel-reboot action runs after all the off actions.
                debug_queue.Add(cancel_reboot);
            }

            needs_confirmation = needs_confirmation || DebugRequiresReboot;
            return debug_queue.ConvertAll(action=>new DebugActionList.DebugActionListItem(action));
        }
        //--------------------------------------------------------------------------
        void SaveCurrentDebugSettingsAsPrevious(IEnumerable<ProductItem> products)
        {
            foreach(var item in products)
            {
                if(item.Plugin != null)
                {
                    // This snapshot is taken before enabling, so DisableDebug can commit these
                    // values back later.
                    item.PreviousDebugSettings = item.Plugin.CurrentDebugSettings;
                }
            }
            // The snapshot is persisted before any enabled settings are committed.
            SaveDebugSettingsToDb(products);
        }
        //--------------------------------------------------------------------------
        /// <summary>
        /// The products checked for debug logging, and their debug settings to turn on.
        /// </summary>
        List<ProductItem> SelectedDebugProducts
        {
            // IsChecked is a nullable bool, and only true counts as selected.
            get { return ScanDialog.DebuggableProducts.Where(p => p.IsChecked == true).ToList(); }
        }
        //--------------------------------------------------------------------------
        List<DebugModel> SelectedDebugModels
        {
            // Products without EnabledDebugSettings are dropped, so there can be fewer models than
            // selected products.
            get { return SelectedDebugProducts.Select(p => p.EnabledDebugSettings).Where(m => m != null).ToList(); }
        }
        //--------------------------------------------------------------------------
        public bool EnableDebug()
        {
            // Any exception, including a database write failure from the snapshot save, becomes a
            // false result.
            try
            {
                var products = SelectedDebugProducts;

                SaveCurrentDebugSettingsAsPrevious(products);

                foreach(var product in products)
                {
                    var enabled = product.EnabledDebugSettings;
                    if (enabled != null)
                    {
                        enabled.Commit(false);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        //--------------------------------------------------------------------------
        public bool DisableDebug()
        {
            try
            {
                // Only products that hold a snapshot are restored, and the others are left
                // unchanged.
                foreach (var item in SelectedDebugProducts)
                {
                    var previous = item.PreviousDebugSettings;
                    if(previous != null)
                    {
                        // Always restore previous debug settings
                        previous.Commit(true);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        //--------------------------------------------------------------------------
        public bool IsRebootedForDebug
        {
            get
            {
                return ScanDialog.IsRebootedForDebug;
            }
        }
        //--------------------------------------------------------------------------
        public bool BeginReboot()
        {
            ConfigureAndSaveScanSettings();   // Save setting BEFORE reboot
            SendDebugRebootPing();            
            // Returns the result of EnableReboot as this method's success value.
            return AppUi.Current.EnableReboot(AppUi.RebootType.AfterInitialPage, true);
        }
        //--------------------------------------------------------------------------
        void ConfigureAndSaveScanSettings()
        {
            ScanDialog.ConfigureScan(null);   // So the reboot after debug config will know what to load
            SaveDebugSettingsToDb(SelectedDebugProducts);
        }
        //--------------------------------------------------------------------------
        void SendDebugRebootPing()
        {
            SelsarexTelemetry.SendUiPing(UiActivityType.DebugReboot.ToString());
        }
        //--------------------------------------------------------------------------
        bool DebugRequiresReboot 
        {
            get
            {
                // If we have already rebooted or we failed to reboot, never reboot again
                if(_RebootFailed || IsRebootedForDebug)
                {
                    return false;
                }

                // A single model needing a reboot is enough to make the whole run reboot.
                foreach(var model in this.SelectedDebugModels)
                {
                    if(model.RequiresReboot)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        //--------------------------------------------------------------------------
        void SaveDebugSettingsToDb(IEnumerable<ProductItem> products)
        {
            // Both maps are keyed by ShortName, so a repeated name keeps the settings of the last
            // such product.
            var previous_debug_dict = new Dictionary<string, DebugModel>();
            var applied_debug_dict = new Dictionary<string, DebugModel>();
            foreach(var product in products)
            {                
                if(product.IsChecked == true) // Non-nulls will be checked to make it here.
                {
                    var previous = product.PreviousDebugSettings;
                    var applied = product.EnabledDebugSettings;
                    // Products missing either settings object are left out, so both maps always
                    // hold the same keys.
                    if(previous != null && applied != null)
                    {
                        previous_debug_dict[product.ShortName] = previous;
                        applied_debug_dict [product.ShortName] = applied;
                    }
                }
            }
            // When there is nothing to save, the database is not opened and any stored entries
            // stay as they are.
            if(previous_debug_dict.Count > 0)
            {
                var prev = new DebugValueCollection(previous_debug_dict);
                var app  = new DebugValueCollection(applied_debug_dict);
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    // The previous settings are written first, so the restore data is already
                    // stored if the applied write fails.
                    prev.SaveToDb(db, "ProdDebug.PreviousSettings");
                    try
                    {
                        app.SaveToDb(db, "ProdDebug.AppliedSettings");
                    }
                    catch(Exception ex)
                    {
                        // Shows each exception in the inner-exception chain in its own box, then
                        // rethrows the original.
                        for(Exception e = ex; e != null; e = e.InnerException)
                        {
                            SdMessageBox.Show(e.ToString());
                        }
                        throw;
                    }
                }
            }
        }
        //--------------------------------------------------------------------------
        static internal void ReloadDebugSettingsFromDb(IEnumerable<ProductItem> scan_products, ICollection<ProductItem> debug_products)
        {
            // Rebuilds the debug product list from what SaveDebugSettingsToDb stored, starting
            // from the settings each plugin reports now.
            var active = ReadActiveDebugConfigForProducts(scan_products);
            DebugValueCollection prev_no_model;
            DebugValueCollection app_no_model;
            using (Db db = App.Current.Sdb.OpenDb())
            {
                prev_no_model = DebugValueCollection.LoadFromDb(db, "ProdDebug.PreviousSettings");
                app_no_model  = DebugValueCollection.LoadFromDb(db, "ProdDebug.AppliedSettings");
            }

            // The stored previous collection is resolved against the active settings, and the
            // applied collection against the resolved previous map. A missing stored collection
            // ends up as an empty map.
            var prev_dict = prev_no_model == null ? null : prev_no_model.Load(active);
            var app_dict  = app_no_model  == null ? null :  app_no_model.Load(prev_dict);
            prev_dict = prev_dict ?? new Dictionary<string, DebugModel>();
            app_dict  = app_dict  ?? new Dictionary<string, DebugModel>();
            
            foreach(var scan_product in scan_products)
            {
                DebugModel previous;
                DebugModel applied;
                // A product is restored only when both maps contain its ShortName. It is then
                // checked in the scan list and added to debug_products as a new item.
                if(app_dict.TryGetValue(scan_product.ShortName, out applied) &&
                   prev_dict.TryGetValue(scan_product.ShortName, out previous))
                {
                    scan_product.IsChecked = true;                    
                    debug_products.Add(new ProductItem(scan_product.Plugin)
                    {
                        PreviousDebugSettings = previous, 
                        EnabledDebugSettings  = applied,
                        IsChecked = true,
                    });
                }
            }
        }
        //--------------------------------------------------------------------------
        static Dictionary<string, DebugModel> ReadActiveDebugConfigForProducts(IEnumerable<ProductItem> scan_products)
        {
            var dict = new Dictionary<string, DebugModel>();
            foreach(var item in scan_products)
            {
                // Only plugins that have debug logging and a non-null current setting contribute,
                // and for a duplicate ShortName the last one wins.
                if (item.Plugin != null && item.Plugin.HasDebugLogging)
                {
                    var current_debug = item.Plugin.CurrentDebugSettings;
                    if (current_debug != null)
                    {
                        dict[item.ShortName] = current_debug;
                    }
                }
            }
            return dict;
        }

    }
}
