/*
 * A proxy settings dialog and its reusable proxy panel, moving values between a shared
 * SmrProxySettings object and bindable properties. When the window loads, its view model finds the
 * panel's view model through the panel's DataContext and calls SetSMRSettings with
 * ThreatScanSettings.Current.Proxy. When the user presses OK, OkButton writes the edited values
 * back into that same object, DialogResult becomes true and the window closes. The proxy type is
 * kept in one field, and the three option booleans read from and write to it. The password is
 * copied into the view's PasswordBox in code, either by SetSMRSettings or by the Loaded handler,
 * whichever runs when the view is loaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Smr;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class SMRUiProxyViewModel : UserControlViewModel<SMRUiProxy>
    {
        /// <summary>
        /// The single source for the proxy mode. UseIESettings, UseAutoDetect,
        /// UseExplicitProxyServer and AllowAutoConfigScript are all computed from it.
        /// </summary>
        private SmrProxySettings.ProxyType _ProxyType;
        private bool _UseAutoConfigScript;
        private bool _UseAuthorization;

        // String properties.
        public LtString AutoConfigStr { get; set; }
        public LtString UseIESettingsStr { get; set; }
        public LtString UseWebProxyStr { get; set; }
        public LtString UseAutoConfigStr { get; set; }
        public LtString URLStr { get; set; }
        public LtString UseProxyStr { get; set; }
        public LtString AddressStr { get; set; }
        public LtString PortStr { get; set; }
        public LtString ProxyServerStr { get; set; }
        public LtString AuthenticationStr { get; set; }
        public LtString UseAuthorizationStr { get; set; }
        public LtString UsernameStr { get; set; }
        public LtString PasswordStr { get; set; }

        /// <summary>
        /// Each LtString property gets a text key ending in _LT. The key is converted from a string
        /// literal when it is assigned.
        /// </summary>
        private void InitStrings()
        {
            AutoConfigStr = "AutoConfig_LT";
            UseIESettingsStr = "UseIESettings_LT";
            UseWebProxyStr = "UseWebProxy_LT";
            UseAutoConfigStr = "UseAutoConfig_LT";
            URLStr = "URL_LT";
            ProxyServerStr = "ProxyServer_LT";
            UseProxyStr = "UseProxy_LT";
            AddressStr = "Address_LT";
            PortStr = "Port_LT";
            AuthenticationStr = "Authentication_LT";
            UseAuthorizationStr = "UseAuthorization_LT";
            UsernameStr = "Username_LT";
            PasswordStr = "Password_LT";
        }

        /// <summary>
        /// Current proxy type setting.
        /// </summary>
        public SmrProxySettings.ProxyType ProxyType
        {
            get => _ProxyType;
            set
            {
                _ProxyType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Boolean propoerty based on ProxyType which is bound to
        /// the same-named property in the derived class.
        /// True when ProxyType is IESettings.
        /// </summary>
        [DependsOn(nameof(ProxyType))]
        public bool UseIESettings
        {
            get => ProxyType == SmrProxySettings.ProxyType.IEConfiguration;
            set
            {
                // Assigning false does nothing. ProxyType changes only when some option is chosen,
                // so clearing one option can never leave the type without a value.
                if (value)
                {
                    ProxyType = SmrProxySettings.ProxyType.IEConfiguration;
                }
            }
        }
        /// <summary>
        /// Boolean propoerty based on ProxyType which is bound to
        /// the same-named property in the derived class.
        /// True when ProxyType is AutoDetectProxy.
        /// </summary>
        [DependsOn(nameof(ProxyType))]
        public bool UseAutoDetect
        {
            get => ProxyType == SmrProxySettings.ProxyType.AutoDetect;
            set
            {
                if (value)
                {
                    ProxyType = SmrProxySettings.ProxyType.AutoDetect;
                }
            }
        }
        /// <summary>
        /// Boolean propoerty based on ProxyType which is bound to
        /// the same-named property in the derived class.
        /// True when ProxyType is ExplicitProxy.
        /// </summary>
        [DependsOn(nameof(ProxyType))]
        public bool UseExplicitProxyServer
        {
            get => ProxyType == SmrProxySettings.ProxyType.Explicit;
            set
            {
                if (value)
                {
                    ProxyType = SmrProxySettings.ProxyType.Explicit;
                }
            }
        }
        /// <summary>
        /// True for AutoDetect or IEConfiguration and false for Explicit. For example, with
        /// ProxyType Explicit, EnableAutoConfigScript is false even if UseAutoConfigScript is true.
        /// </summary>
        [DependsOn(nameof(ProxyType))]
        public bool AllowAutoConfigScript
        {
            get => ProxyType == SmrProxySettings.ProxyType.AutoDetect
                || ProxyType== SmrProxySettings.ProxyType.IEConfiguration;
        }

        public bool UseAutoConfigScript
        {
            get => _UseAutoConfigScript;
            set
            {
                _UseAutoConfigScript = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// UseAutoConfigScript keeps its own value while the script is not allowed. Switching back
        /// to AutoDetect or IE settings therefore brings the earlier checkbox state back into
        /// effect.
        /// </summary>
        [DependsOn(nameof(UseAutoConfigScript), nameof(AllowAutoConfigScript))]
        public bool EnableAutoConfigScript
        {
            get => UseAutoConfigScript && AllowAutoConfigScript;
        }

        public bool UseAuthorization
        {
            get => _UseAuthorization;
            set
            {
                _UseAuthorization = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// These auto-properties raise no change notice themselves. SetSMRSettings raises one for
        /// each of them after assigning it.
        /// </summary>
        public string AutoconfigUrl { get; set; }
        public string ProxyAddress { get; set; }
        public string ProxyPort { get; set; }
        public string Username { get; set; }
        public SdSecureString Password { get; set; }

        public SMRUiProxyViewModel(SMRUiProxy sMRUiProxy) : base(sMRUiProxy)
        {
            InitStrings();
            // The password can only be put into the PasswordBox once the view exists. This handler
            // covers the case where SetSMRSettings ran before the view finished loading.
            sMRUiProxy.Loaded += ControlLoaded;
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            if (Password != null)
            {
                View.PasswordBox.Password = Password.GetStringInsecure();
            }
        }

        /// <summary>
        /// Set GUI controls to current SMR proxy settings.
        /// </summary>
        /// <param name="proxy"></param>
        public void SetSMRSettings(SmrProxySettings proxy)
        {
            // GUI settings.
            UseAuthorization = proxy.UseAuthentication;
            Username = proxy.UserName;
            Password = proxy.Password;
            OnPropertyChanged(nameof(Username));
            OnPropertyChanged(nameof(Password));
            // Password may be null if user has canceled this dialog.
            if (Control != null && Password != null && View.IsLoaded)
            {
                View.PasswordBox.Password = Password.GetStringInsecure();
            }
            ProxyAddress = proxy.Address;
            // A port of zero or less is shown as an empty box, so 0 gives "" and 8080 gives
            // "8080".
            ProxyPort = proxy.Port <= 0 ? "" : proxy.Port.ToString();
            OnPropertyChanged(nameof(ProxyAddress));
            OnPropertyChanged(nameof(ProxyPort));
            AutoconfigUrl = proxy.AutoconfigUrl;
            OnPropertyChanged(nameof(AutoconfigUrl));
            UseAutoConfigScript = proxy.UseAutoconfigUrl;
            // Assigned last, so by the time ProxyType changes, UseAutoConfigScript already holds
            // the loaded value for the properties that depend on both.
            ProxyType = proxy.Type;
        }

        /// <summary>
        /// Writes into the passed object in place rather than returning a new one.
        /// </summary>
        public void OkButton(SmrProxySettings proxy)
        {
            // GUI settings.
            proxy.UseAuthentication = UseAuthorization;
            proxy.UserName = Username;
            proxy.Password = Password;
            proxy.Address = ProxyAddress;
            // Empty or non-numeric text stores port 0, and SetSMRSettings shows 0 as an empty box
            // again. For example, "abc" is saved as 0.
            if (!int.TryParse(ProxyPort, out int portResult))
            {
                portResult = 0;
            }
            proxy.Port = portResult;
            proxy.UseAutoconfigUrl = UseAutoConfigScript;
            proxy.AutoconfigUrl = AutoconfigUrl;
            proxy.Type = ProxyType;
        }
    }

    public partial class ThreatAnalysisProxySettings : Window
    {
        /// <summary>
        /// Null whenever DataContext is not a ThreatAnalysisProxySettingsVM.
        /// </summary>
        private ThreatAnalysisProxySettingsVM ViewModel => DataContext as ThreatAnalysisProxySettingsVM;

        public ThreatAnalysisProxySettings()
        {
            InitializeComponent();
            DataContext = new ThreatAnalysisProxySettingsVM(this);
        }
    }

    [Localize]
    internal class ThreatAnalysisProxySettingsVM : WindowViewModel<ThreatAnalysisProxySettings>
    {
        public LtString TitleStr { get; set; }
        public LtString OkStr { get; set; }
        public LtString CancelStr { get; set; }

        public ThreatAnalysisProxySettingsVM(ThreatAnalysisProxySettings view) : base(view)
        {
            // The window title is the application name rather than a text key.
            TitleStr = UiNames.ThisApp;
            OkStr = "Ok_LT";
            CancelStr = "Cancel_LT";

            Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// The inner panel's view model is reached through the panel's DataContext. It loads from
        /// the same settings object that OnOk later writes to.
        /// </summary>
        private void OnWindowLoaded(object sender, object eventArgs)
        {
            (View.SMRUiProxy.DataContext as SMRUiProxyViewModel)
                .SetSMRSettings(ThreatScanSettings.Current.Proxy);
        }

        public ICommand OkCmd
        {
            get
            {
                // Each read of the property returns a new RelayCommand that runs OnOk.
                return new RelayCommand(OnOk);
            }
        }

        private void OnOk(object o)
        {
            (View.SMRUiProxy.DataContext as SMRUiProxyViewModel).OkButton(ThreatScanSettings.Current.Proxy);
            // Setting DialogResult to true lets the code that called ShowDialog know the settings
            // were accepted before the window closes.
            View.DialogResult = true;
            CloseWindow();
        }
    }
}
