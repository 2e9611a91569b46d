/*
 * User control for a username/password login, with a checked flag, an error message and a login
 * command supplied by the host. Setting LoginError drives the read-only IsLoginError flag for the
 * XAML. A private Internals object, exposed through a read-only dependency property, holds the
 * typed username. It also builds credentials objects that read the username and the password box
 * at the moment they are asked. SetCorrectFocus puts the caret in the username box when it is
 * empty and otherwise in the password box; it runs on load and whenever a text box becomes
 * enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using WinApi = Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Ui.Net3.SfdcWidgets
{
    public partial class MftLoginWidget : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register
        (
            "IsChecked", typeof(bool), typeof(MftLoginWidget), 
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
            "HideRadioButton", typeof(bool), typeof(MftLoginWidget), 
            new PropertyMetadata(false)
        );

        public bool HideRadioButton
        {
            get { return (bool)GetValue(HideRadioButtonProperty); }
            set { SetValue(HideRadioButtonProperty, value); }
        }

        public static readonly DependencyProperty LoginErrorProperty = DependencyProperty.Register
        (
            "LoginError", typeof(string), typeof(MftLoginWidget), 
            new PropertyMetadata(null, LoginErrorChanged)
        );

        /// <summary>
        /// Read-only to outside code; only LoginErrorChanged writes it, through this key.
        /// </summary>
        private static readonly DependencyPropertyKey IsLoginErrorPropertyKey = DependencyProperty.RegisterReadOnly
        (
            "IsLoginError", typeof(bool), typeof(MftLoginWidget),
            new PropertyMetadata(false)
        );

        public string LoginError
        {
            get { return (string)GetValue(LoginErrorProperty); }
            set { SetValue(LoginErrorProperty, value); }
        }

        private static void LoginErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string errorMsg = e.NewValue as string;
            // Null and the empty string both count as no error.
            bool isLoginError = !String.IsNullOrEmpty(errorMsg);
            d.SetValue(IsLoginErrorPropertyKey, isLoginError);
        }

        public static readonly DependencyProperty LoginCmdProperty = DependencyProperty.Register
        (
            "LoginCmd", typeof(ICommand), typeof(MftLoginWidget), new PropertyMetadata(null)
        );

        public ICommand LoginCmd
        {
            get { return (ICommand)GetValue(LoginCmdProperty); }
            set { SetValue(LoginCmdProperty, value); }
        }

        /// <summary>
        /// Exposes the private internals object so the XAML inside the control can bind to its
        /// members without making its type public.
        /// </summary>
        private static readonly DependencyPropertyKey InternalsPropertyKey = DependencyProperty.RegisterReadOnly
        (
            "Internals", typeof(MftLoginWidgetInternals), typeof(MftLoginWidget), new PropertyMetadata(null)
        );
        private MftLoginWidgetInternals _Internals;

        public MftLoginWidget()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(MftLoginWidget_Loaded);

            // The internals must exist before Loaded fires, because SetCorrectFocus reads their
            // Username.
            _Internals = new MftLoginWidgetInternals(this);
            SetValue(InternalsPropertyKey, _Internals);
            LayoutRoot.DataContext = this;
        }

        private void MftLoginWidget_Loaded(object sender, RoutedEventArgs e)
        {
            SetCorrectFocus();
        }

        internal void SetCorrectFocus()
        {
            // Does nothing while unchecked, so an unselected widget never takes focus.
            if (IsChecked == true)
            {
                if (String.IsNullOrEmpty(_Internals.Username))
                {
                    UsernameBox.Focus();
                }
                else
                {
                    PasswordBox.Focus();
                }
            }   
        }

        private void TextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                SetCorrectFocus();
            }
        }

        private class MftLoginWidgetInternals : NotifyPropertyChanged
        {
            private MftLoginWidget _Widget;

            public MftLoginWidgetInternals(MftLoginWidget widget)
            {
                _Widget = widget;
            }

            public string Username
            {
                get;
                set;
            }

            /// <summary>
            /// Each access returns a new credentials object that holds no copies, so its Username
            /// and Password reflect the widget at the time they are read.
            /// </summary>
            public ILoginCredentials LoginCredentials
            {
                get { return new MftLoginCredentials(this); }
            }

            private class MftLoginCredentials : ILoginCredentials
            {
                private MftLoginWidgetInternals _Internals;

                public MftLoginCredentials(MftLoginWidgetInternals internals)
                {
                    _Internals = internals;
                }

                public string Username
                {
                    get { return _Internals.Username; }
                }

                public WinApi.SdSecureString Password
                {
                    // A new secure string is built from the password box on each read.
                    get { return new WinApi.SdSecureString(_Internals._Widget.PasswordBox); }
                }
            }
        }
        
    }
}
