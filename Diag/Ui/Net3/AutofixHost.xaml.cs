/*
 * Runs a list of autofix debug actions in a window and turns their outcome into an AutofixResult.
 * The view model copies the actions, builds its single page once the view has loaded, and acts as
 * that page's host, so the page calls NextPage when it moves on. NextPage picks a canceled, error
 * or success result. Success first switches the page into a completed state, and only the next
 * call closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;
using Alvovio.Diag.Framework;

using SymHelpUi3 = Alvovio.Diag.Ui.Net3.BrileRoUi3;
namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for AutofixHost.xaml
    /// </summary>
    public partial class AutofixHost : Window
    {
        internal AutofixHostVm ViewModel { get { return this.DataContext as AutofixHostVm; } }

        public AutofixHost(ICollection<IDebugActionItem> autofixActions)
        {
            InitializeComponent();
            this.DataContext = new AutofixHostVm(this, autofixActions);
        }

        /// <summary>
        /// If the shown page is a DebugActionPage whose view model is still running, StopWaiting is
        /// asked to stop it, and a false answer cancels the close so the window stays open.
        /// </summary>
        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var content = (this.DataContext as AutofixHostVm).View.Content as DebugActionPage;
            if (content != null)
            {
                var debugVm = content.DataContext as DebugActionPageVM;
                if (debugVm != null && debugVm.IsRunning)
                {
                    if (!debugVm.StopWaiting())
                    {
                        e.Cancel = true;
						return;
                    }
                }
            }
        }

    }

    public class AutofixHostVm : WindowViewModel<AutofixHost>, IHostDebugActionPage
    {

        /// <summary>
        /// Set by the first DisplayOk call, so the completed page is shown once and the following
        /// NextPage closes the window.
        /// </summary>
        bool _IsOkDisplayed;

        public LtString WindowTitle
        {
            get;
            set;
        }
        public bool IsDebugSelected
        {
            // Fixed answers for the host interface: this window never selects debugging or reboots
            // for it.
            get{ return false; }
        }
        public bool IsRebootedForDebug
        {
            get{ return false; }
        }
        public bool IsScanCanceledWhileDebugEnabled
        {
            get;
            set;
        }
        public List<IDebugActionItem> DebugActions
        {
            get;
            set;
        }
        public AutofixResult Result
        {
            get;
            set;
        }


        readonly List<IScanOptionsPage> _Pages = new List<IScanOptionsPage>();

        public AutofixHostVm(AutofixHost window, ICollection<IDebugActionItem> autofixActions)
            : base(window)
        {
            // Copied to a List so NextPage can use List.Exists; a null collection leaves
            // DebugActions null.
            DebugActions = autofixActions == null ? null : autofixActions.ToList();
            Loaded += AutofixHostVm_Loaded;
        }


        void AutofixHostVm_Loaded(object sender, object eventArgs)
        {
            // Only one page is ever added; NextPage and DisplayOk rely on it being at index 0.
            _Pages.Add(new AutofixDebugActionPageVM(this, true));
            View.Content = _Pages[0].Page;
            _Pages[0].OnShow();
        }


        public bool EnumerateDisableDebugActions()
        {
            return false;
        }

        /// <summary>
        /// Canceled takes precedence: if any action is Canceled the result is Canceled even when
        /// others failed. Only StopOnFailure actions have their names appended to ErrorMessage, one
        /// after another. For example, with A Ok, B not Ok with StopOnFailure, and C not Ok without
        /// it, the result is an Error naming only B. With nothing to report, DisplayOk keeps the
        /// window open once.
        /// </summary>
        public void NextPage()
        {
            if (DebugActions.Exists((p) => p.Status == SdRptTbl.StatusType.Canceled))
            {
                Result = new AutofixResult().Canceled("AgentTool_User_Cancelled_LT");
                foreach (var item in DebugActions)
                {
                    if (item.Status == SdRptTbl.StatusType.Canceled && item.StopOnFailure == true)
                    {
                        Result.ErrorMessage += item.Name;
                    }
                }
            }
            else if (DebugActions.Exists((p) => p.Status != SdRptTbl.StatusType.Ok && p.StopOnFailure == true))
            {
                Result = new AutofixResult().Error("AgentTool_User_Error_LT");
                foreach (var item in DebugActions)
                {
                    if (item.Status != SdRptTbl.StatusType.Ok && item.StopOnFailure == true)
                    {
                        Result.ErrorMessage += item.Name;
                    }
                }
            }
            else if (DisplayOk())
            {
                return;
            }
            CloseWindow();
        }

        bool DisplayOk()
        {
            if (_IsOkDisplayed)
                return false;
            _IsOkDisplayed = true;
            // The success result is set before the page check, so it stands even when the page is
            // not an AutofixDebugActionPageVM and the window closes at once.
            Result = new AutofixResult().Succeeded("AgentTool_User_Success_LT");
            var autofixvm = _Pages[0] as AutofixDebugActionPageVM;
            if (autofixvm == null)
                return false;
            autofixvm.IsRetryVisible = false;
            autofixvm.CancelButText = "Ok_LT";
            autofixvm.SystemChangesFailed = "AutofixHostVmCompleted_LT";
            autofixvm.IsSystemChangesFailedDetailsVisible = false;
            autofixvm.IsSystemChangesFailedDetailsLinkVisible = false;
            autofixvm.Status = SdRptTbl.StatusType.Ok;
            SymHelpUi3.Current.FireScanCompleted();
            return true;
        }
    }
}
