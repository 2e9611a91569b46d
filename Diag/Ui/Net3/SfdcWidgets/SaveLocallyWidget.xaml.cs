/*
 * User control for the save-locally option. It exposes a two-way IsChecked flag, a HideRadioButton
 * switch and a NextCmd command that the host supplies, and its XAML binds to these through the
 * DataContext set on its inner root. It has no behaviour of its own beyond holding these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3.SfdcWidgets
{
    public partial class SaveLocallyWidget : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register
        (
            "IsChecked", typeof(bool), typeof(SaveLocallyWidget), 
            new FrameworkPropertyMetadata(false)
            {
                BindsTwoWayByDefault = true
            }
        );

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
        
        public static readonly DependencyProperty HideRadioButtonProperty = DependencyProperty.Register
        (
            "HideRadioButton", typeof(bool), typeof(SaveLocallyWidget), 
            new PropertyMetadata(false)
        );

        public bool HideRadioButton
        {
            get { return (bool)GetValue(HideRadioButtonProperty); }
            set { SetValue(HideRadioButtonProperty, value); }
        }

        public static readonly DependencyProperty NextCmdProperty = DependencyProperty.Register
        (
            "NextCmd", typeof(ICommand), typeof(SaveLocallyWidget), new PropertyMetadata(null)
        );

        public ICommand NextCmd
        {
            get { return (ICommand)GetValue(NextCmdProperty); }
            set { SetValue(NextCmdProperty, value); }
        }

        public SaveLocallyWidget()
        {
            InitializeComponent();
            // Set on the inner root, not the control, so the parent's bindings on IsChecked and
            // NextCmd keep using the parent's context.
            LayoutRoot.DataContext = this;
        }

    }
}
