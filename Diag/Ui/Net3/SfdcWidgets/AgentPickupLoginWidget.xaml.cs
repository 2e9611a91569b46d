/*
 * User control for entering a case number, with a two-way IsChecked flag and case-number
 * validation. CaseNumber also binds two-way and updates its source on every keystroke. Focus moves
 * to the case-number box through SetCorrectFocus in three cases: when the widget becomes checked,
 * when it loads while checked, and when the text box becomes enabled. ValidateCaseNumber can
 * prompt the user and highlight the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alvovio.Diag.Ui.Net3.SfdcWidgets
{
    public partial class AgentPickupLoginWidget : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register
        (
            "IsChecked", typeof(bool), typeof(AgentPickupLoginWidget), 
            new FrameworkPropertyMetadata(false, IsCheckedChanged)
            {
                BindsTwoWayByDefault = true
            }
        );

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true moves focus; unchecking leaves focus where it is.
            if ((bool)e.NewValue)
            {
                AgentPickupLoginWidget mftLoginWidget = (d as AgentPickupLoginWidget);
                mftLoginWidget.SetCorrectFocus();
            }
        }

        public static readonly DependencyProperty HideRadioButtonProperty = DependencyProperty.Register
        (
            "HideRadioButton", typeof(bool), typeof(AgentPickupLoginWidget),
            new PropertyMetadata(false)
        );

        public bool HideRadioButton
        {
            get { return (bool)GetValue(HideRadioButtonProperty); }
            set { SetValue(HideRadioButtonProperty, value); }
        }

        public static readonly DependencyProperty CaseNumberProperty = DependencyProperty.Register
        (
            "CaseNumber", typeof(string), typeof(AgentPickupLoginWidget),
            new FrameworkPropertyMetadata("")
            {
                BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            }
        );

        public string CaseNumber
        {
            get { return (string)GetValue(CaseNumberProperty); }
            set { SetValue(CaseNumberProperty, value); }
        }

        public AgentPickupLoginWidget()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(AgentPickupLoginWidget_Loaded);
            // The DataContext is set on the inner root rather than on the control itself. The XAML
            // inside then binds to this widget's properties, while bindings a parent places on the
            // control still resolve against the parent's context.
            LayoutRoot.DataContext = this;
        }

        private void AgentPickupLoginWidget_Loaded(object sender, RoutedEventArgs e)
        {
            SetCorrectFocus();
        }

        internal void SetCorrectFocus()
        {
            if (IsChecked == true)
            {
                CaseNumberBox.Focus();
            }
        }

        private void TextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                SetCorrectFocus();
            }
        }

        /// <summary>
        /// Returns true for text that parses as an unsigned integer with at least seven digits, or
        /// when the user chooses to continue anyway. Otherwise it highlights and focuses the box
        /// and returns false.
        /// </summary>
        internal bool ValidateCaseNumber()
        {
            // Clears any earlier highlight before checking again.
            CaseNumberBox.Background = null;

            if (!String.IsNullOrEmpty(CaseNumber))
            {
                try
                {
                    // The parse drops leading zeros, so "0012345" counts as 5 digits and fails,
                    // while "1234567" passes. Non-numeric or overflowing text throws and falls
                    // through to the prompt.
                    if (ulong.Parse(CaseNumber).ToString().Length >= 7)
                    {
                        return true;
                    }
                }
                catch { }
            }

            if (Alvovio.Diag.Ui.LtMessageBox.Show(
                "WarnUploadNoCaseNumber_LT", null,
                new string[] { "EnterCaseNumber_LT", "ContinueAnyway_LT" }) == "ContinueAnyway_LT")
            {
                return true;
            }

            CaseNumberBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 224));
            CaseNumberBox.Focus();
            return false;
        }

    }
}
