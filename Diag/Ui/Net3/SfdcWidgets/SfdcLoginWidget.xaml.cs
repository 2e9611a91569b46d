/*
 * User control for logging in to the portal with a username and password, or in single sign-on
 * mode through IsSSO. Setting LoginError drives two read-only flags for the XAML: IsLoginError for
 * any message, and HasRegisterPortalLink for the not-a-portal-user message. On load it first asks
 * AutoSupport whether only a newer version may upload; if so, it marks itself out of date and
 * shows that as the login error. Focus then goes to the username or password box, but only when
 * the widget is checked, current and not in SSO mode. A private Internals object holds the
 * username and builds credentials that read the password box on demand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using WinApi = Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Ui.Net3.SfdcWidgets
{
    public partial class SfdcLoginWidget : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register
        (
            "IsChecked", typeof(bool), typeof(SfdcLoginWidget), 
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

        public static readonly DependencyProperty IsSSOProperty = DependencyProperty.Register
        (
            "IsSSO", typeof(bool), typeof(SfdcLoginWidget), 
            new PropertyMetadata(false)
        );

        public bool IsSSO
        {
            get { return (bool)GetValue(IsSSOProperty); }
            set { SetValue(IsSSOProperty, value); }
        }
        
        public static readonly DependencyProperty HideRadioButtonProperty = DependencyProperty.Register
        (
            "HideRadioButton", typeof(bool), typeof(SfdcLoginWidget), 
            new PropertyMetadata(false)
        );

        public bool HideRadioButton
        {
            get { return (bool)GetValue(HideRadioButtonProperty); }
            set { SetValue(HideRadioButtonProperty, value); }
        }

        public static readonly DependencyProperty LoginErrorProperty = DependencyProperty.Register
        (
            "LoginError", typeof(string), typeof(SfdcLoginWidget), 
            new PropertyMetadata(null, LoginErrorChanged)
        );

        private static readonly DependencyPropertyKey IsLoginErrorPropertyKey = DependencyProperty.RegisterReadOnly
        (
            "IsLoginError", typeof(bool), typeof(SfdcLoginWidget),
            new PropertyMetadata(false)
        );

        private static readonly DependencyPropertyKey HasRegisterPortalLinkPropertyKey = DependencyProperty.RegisterReadOnly
        (
            "HasRegisterPortalLink", typeof(bool), typeof(SfdcLoginWidget),
            new PropertyMetadata(false)
        );

        public string LoginError
        {
            get { return (string)GetValue(LoginErrorProperty); }
            set { SetValue(LoginErrorProperty, value); }
        }

        private static void LoginErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Null and the empty string both mean no error.
            string errorMsg = e.NewValue as string;
            bool isLoginError = !String.IsNullOrEmpty(errorMsg);
            d.SetValue(IsLoginErrorPropertyKey, isLoginError);

            // The link flag is true only for this exact message key; any other error, including
            // the out-of-date message, clears it.
            bool isOutofPortalError = (errorMsg == "SfdcErrorAuthNotAPortalUser_LT");
            (d as SfdcLoginWidget).SetValue(HasRegisterPortalLinkPropertyKey, isOutofPortalError);
        }

        /// <summary>
        /// Plain text for the XAML to show, empty by default.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register
        (
            "Label", typeof(string), typeof(SfdcLoginWidget),
            new PropertyMetadata("")
        );

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty LoginCmdProperty = DependencyProperty.Register
        (
            "LoginCmd", typeof(ICommand), typeof(SfdcLoginWidget), new PropertyMetadata(null)
        );

        public ICommand LoginCmd
        {
            get { return (ICommand)GetValue(LoginCmdProperty); }
            set { SetValue(LoginCmdProperty, value); }
        }

        /// <summary>
        /// Mirrors the private IsOutOfDate property so the XAML can react to it while outside code
        /// cannot set it.
        /// </summary>
        private static readonly DependencyPropertyKey IsOutOfDatePropertyKey = DependencyProperty.RegisterReadOnly
        (
            "IsOutOfDate", typeof(bool), typeof(SfdcLoginWidget), new PropertyMetadata(false)
        );
        private bool _IsOutOfDate = false;
        /// <summary>
        /// The setter keeps the field and the read-only dependency property in step, so changes
        /// should go through it rather than the field.
        /// </summary>
        private bool IsOutOfDate
        {
            get { return _IsOutOfDate; }
            set
            {
                _IsOutOfDate = value;
                SetValue(IsOutOfDatePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey InternalsPropertyKey = DependencyProperty.RegisterReadOnly
        (
            "Internals", typeof(SfdcLoginWidgetInternals), typeof(SfdcLoginWidget), new PropertyMetadata(null)
        );
        private SfdcLoginWidgetInternals _Internals;

        public SfdcLoginWidget()
        {   
            InitializeComponent();
            Loaded += new RoutedEventHandler(SfdcLoginWidget_Loaded);

            // Created before Loaded can fire, since SetCorrectFocus reads the internals' Username.
            _Internals = new SfdcLoginWidgetInternals(this);
            SetValue(InternalsPropertyKey, _Internals);
            LayoutRoot.DataContext = this;
        }

        private void SfdcLoginWidget_Loaded(object sender, RoutedEventArgs e)
        {
            // The version check runs once the widget is shown, before focus is set.
            CheckForOutOfDate();
            // Must follow the check, since it skips focusing once IsOutOfDate is set.
            SetCorrectFocus();
        }

        /// <summary>
        /// Checks whether a newer version of the application is required for uploading.
        /// The notification to update is more important than letting the user attempt
        /// to log in to the portal, and avoids an error from the upload server later.
        /// </summary>
        private void CheckForOutOfDate()
        {
            try
            {
                // Setting LoginError below also runs LoginErrorChanged, so IsLoginError turns on
                // and the portal-link flag turns off.
                if (AutoSupport.IsAutoSupportEnabled() == AutoSupport.Status.NewerVersionOnly)
                {
                    IsOutOfDate = true;
                    LoginError = LtString.Format("SfdcUploadNewerVersionRequired_LT", Alvovio.Help.UiNames.ThisApp, AutoSupport.RequiredVersion);
                }
            }
            catch
            {
                // If the status or version lookup throws, the widget is treated as current and any
                // login error is left as it was.
                IsOutOfDate = false;
            }
        }

        internal void SetCorrectFocus()
        {
            // Out-of-date and SSO modes skip focusing the text boxes; otherwise an empty username
            // picks the username box and a known one picks the password box.
            if (IsChecked == true && IsOutOfDate == false && IsSSO == false)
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

        private class SfdcLoginWidgetInternals : NotifyPropertyChanged
        {
            private SfdcLoginWidget _Widget;

            public SfdcLoginWidgetInternals(SfdcLoginWidget widget)
            {
                _Widget = widget;
            }

            public string Username
            {
                get;
                set;
            }

            /// <summary>
            /// Each access builds a new credentials object that reads the username and the password
            /// box when asked, not a snapshot.
            /// </summary>
            public ILoginCredentials LoginCredentials
            {
                get { return new SfdcLoginCredentials(this); }
            }

            private class SfdcLoginCredentials : ILoginCredentials
            {
                private SfdcLoginWidgetInternals _Internals;

                public SfdcLoginCredentials(SfdcLoginWidgetInternals internals)
                {
                    _Internals = internals;
                }

                public string Username
                {
                    get { return _Internals.Username; }
                }

                public WinApi.SdSecureString Password
                {
                    // A new secure string is made from the password box on every read.
                    get { return new WinApi.SdSecureString(_Internals._Widget.PasswordBox); }
                }
            }
        }
    }
}
