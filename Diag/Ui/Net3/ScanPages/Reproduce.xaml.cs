/*
 * Builds the issue-reproduction step from three pages in order: debug enabling, reproduction, then
 * debug disabling. The two debug pages share this step's flags, which carry a cancel or exit
 * request from one page to the other.
 */
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for Reproduce.xaml
    /// </summary>
    public partial class Reproduce : UserControl
    {
        //--------------------------------------------------------------------------
        public Reproduce()
        {
            InitializeComponent();
        }
    }

    //--------------------------------------------------------------------------
    public class ReproduceStep : ScanStep
    {
        public ReproduceStep(ScanOverlayVM dialog) : base(dialog) 
        {
            Title = "ReproduceYourIssueTitle_LT";
            AddPage(new DebugActionsVM(this, true));
            AddPage(new ReproduceVM(this));
            AddPage(new DebugActionsVM(this, false));
        }

        /// <summary>
        /// Set by a cancel on the enabling page. The disabling page then closes the dialog after
        /// restoring the settings.
        /// </summary>
        internal bool IsCanceling
        {
            get;
            set;
        }
        internal bool IsExiting
        {
            get;
            set;
        }
        /// <summary>
        /// When true, the disabling page moves on without the continue prompt.
        /// </summary>
        internal bool IsTimerCompleted
        {
            get;
            set;
        }
    }
}
