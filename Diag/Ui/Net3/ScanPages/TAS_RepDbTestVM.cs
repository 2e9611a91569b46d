/*
 * Runs a reputation database availability check when its page loads. First it makes sure proxy
 * credentials are present, prompting for them when the proxy needs authentication but no password
 * is stored. Then it subscribes to ThreatAnalysisRepDbStatus.Current and asks it to update,
 * treating the next property change as the result. TestStatus moves from InProgress to Ok or
 * Failed, and three DependsOn flags expose it to the view. The proxy command reruns the test after
 * the settings dialog is confirmed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Smr;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    internal class TAS_RepDbTestVM : UserControlViewModel<TAS_RepDbTest>
    {
        public enum Status
        {
            InProgress = 0,
            Failed = 1,
            Ok = 2
        }

        private Status _TestStatus;

        internal TAS_RepDbTestVM(TAS_RepDbTest control)
            : base(control)
        {
        }

        protected override void OnLoaded()
        {
            bool isCanceled;

            // A cancelled credential prompt has already set TestStatus to Failed, so the test is
            // not started.
            CheckIfProxyAuthRequired(out isCanceled);
            if(!isCanceled)
                BeginRepDbTest();
        }


        /// <summary>
        /// Turns authentication on when the telemetry reports that the proxy needs it. The prompt
        /// then appears whenever authentication is on and no password is stored. Confirming stores
        /// the entered user name and password, while cancelling clears the password and reports
        /// canceled. Exceptions are logged as Fatal with any inner exception and leave canceled
        /// false, so the test still runs.
        /// </summary>
        private void CheckIfProxyAuthRequired(out bool canceled)
        {
            canceled = false;
            bool isVisible = false;

            try
            {
                if (ThreatScanSettings.Current != null && ThreatScanSettings.Current.Proxy != null)
                {
                    if (EnttTelemetry.ProxyRequiresAuthentication && !ThreatScanSettings.Current.Proxy.UseAuthentication)
                    {
                        isVisible = true;
                        ThreatScanSettings.Current.Proxy.UseAuthentication = true;
                    }
                    isVisible |= ThreatScanSettings.Current.Proxy.UseAuthentication &&
                        Alvovio.Help.SdSecureStringBase.IsNullOrEmpty(ThreatScanSettings.Current.Proxy.Password);

                    if (isVisible)
                    {
                        SecureCredentials _ProxySettings = PasswordRequestViewModel<SecureCredentials>.ShowDialog("TAS_Reboot_ProxyAutReq_LT", "ProxyPasswordTitle_LT", ConvertProxyCredentials, ThreatScanSettings.Current.Proxy.UserName);
                        if (_ProxySettings != null)
                        {// Change the settings if the fields have some value
                            ThreatScanSettings.Current.Proxy.UserName = _ProxySettings.Username;
                            ThreatScanSettings.Current.Proxy.Password = _ProxySettings.Password;
                        }
                        else
                        {
                            ThreatScanSettings.Current.Proxy.Password = null;
                            canceled = true;
                            TestStatus = Status.Failed;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    DebugLog.Current.WriteAlways(DebugLog.EntryType.Fatal, ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace);
                }

                DebugLog.Current.WriteAlways(DebugLog.EntryType.Fatal, ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        private bool ConvertProxyCredentials(string username, SdSecureString password, out SecureCredentials proxy)
        {
            proxy = new SecureCredentials();
            proxy.Username = username;
            // Detach hands the entered secret over to the new secure string, which is created with
            // true as its second argument.
            proxy.Password = new SdSecureString(password.Detach(), true);
            return true;
        }

        /// <summary>
        /// With no status object nothing happens and TestStatus keeps its current value.
        /// </summary>
        internal void BeginRepDbTest()
        {
            if (ThreatAnalysisRepDbStatus.Current != null)
            {
                TestStatus = Status.InProgress;
                ThreatAnalysisRepDbStatus.Current.PropertyChanged += RepStatusChanged;
                ThreatAnalysisRepDbStatus.Current.UpdateStatus();
            }
        }

        private void RepStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Unsubscribing first makes the handler fire once per BeginRepDbTest, so the first
                // property change of any name decides the result.
                ThreatAnalysisRepDbStatus.Current.PropertyChanged -= RepStatusChanged;
                // Only NotAvailable counts as failure; every other database status is reported as
                // Ok.
                if (ThreatAnalysisRepDbStatus.Current.RepDbStatus == ThreatAnalysisRepDbStatus.Status.NotAvailable)
                {
                    TestStatus = Status.Failed;
                }
                else
                {
                    TestStatus = Status.Ok;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    DebugLog.Current.Write(DebugLog.EntryType.Fatal, ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace);
                }

                DebugLog.Current.Write(DebugLog.EntryType.Fatal, ex.Message + "\r\n" + ex.StackTrace);
            }

        }

        public Status TestStatus
        {
            get
            {
                return _TestStatus;
            }
            set
            {
                _TestStatus = value;
                OnPropertyChanged("TestStatus");
            }
        }

        /// <summary>
        /// DependsOn names TestStatus, so these three flags belong with its change notification,
        /// and exactly one of them is true at a time.
        /// </summary>
        [DependsOn("TestStatus")]
        public bool IsTestingRepDb
        {
            get { return TestStatus == Status.InProgress; }
        }

        [DependsOn("TestStatus")]
        public bool IsRepDbFailed
        {
            get { return TestStatus == Status.Failed; }
        }

        [DependsOn("TestStatus")]
        public bool IsRepDbOk
        {
            get { return TestStatus == Status.Ok; }
        }

        public ICommand ProxyCmd
        {
            get
            {
                // A new command is built on each read of the property.
                return new RelayCommand((o) =>
                {
                    bool? proxyChecked = new ThreatAnalysisProxySettings().ShowDialog();
                    // ShowDialog returns a nullable bool, and only an explicit true restarts the
                    // test; false or null leave the status as it is.
                    if (proxyChecked == true)
                    {
                        // Begin the test again
                        BeginRepDbTest();
                    }
                });
            }

        }

        public ICommand CancelCmd
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    // Only forwards the cancel request to the status object; TestStatus changes
                    // only when the status object raises its next property change.
                    ThreatAnalysisRepDbStatus.Current.Cancel();
                });
            }

        }
    }
}
