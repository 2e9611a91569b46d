using System.Collections.Generic;
using System.Windows;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Lists the debug actions (changes to the system, a reboot) that the user must agree to first.
    /// </summary>
    public partial class DebugActionDlg : Window
    {
        public DebugActionDlg()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }

    /// <summary>
    /// ShowDialog is true when the user agrees to the listed actions.
    /// </summary>
    public class DebugActionDlgVM : WindowViewModel<DebugActionDlg>
    {
        public DebugActionDlgVM(List<IDebugActionItem> actions, bool is_enabling)
        {
            Actions = actions;
            Message = is_enabling ? "DebugActionsConfirmEnable_LT" : "DebugActionsConfirmDisable_LT";
        }

        public string Title { get { return UiNames.ThisApp; } }
        public string Message { get; private set; }
        public List<IDebugActionItem> Actions { get; private set; }
    }
}
