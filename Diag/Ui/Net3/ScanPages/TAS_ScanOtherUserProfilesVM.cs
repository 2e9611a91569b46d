/*
 * Loads the other-user-profile options from ThreatScanSettings.Current in Init and writes them
 * back in SaveConfig. These are an on/off flag, an All or Specific choice and a list of user
 * tokens. Users are added through a credential dialog whose callback signs the account on with
 * LogonUser. It then builds an SmrUserToken from the typed name, the account's SID and the logon
 * token. The two radio properties share one private enum field, and their DependsOn attributes
 * name ProfilesToScan. Once ScanLPCompleted is set, the page's values are not saved.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Security.Principal;

using Alvovio.Help;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    internal partial class TAS_ScanOtherUserProfilesVM
        : UserControlViewModel<TAS_ScanOtherUserProfiles>
    {
        /// <summary>
        /// Backing choice for the two radio properties, so exactly one of them reads true at a
        /// time.
        /// </summary>
        private enum Profiles
        {
            All,
            Specific
        };

        /// <summary>
        /// SID string of the process's current Windows identity, read once when the view model is
        /// built.
        /// </summary>
        private string _LoggedOnSid = WindowsIdentity.GetCurrent().User.Value;

        private Profiles _ProfilesToScan;
        /// <summary>
        /// Private, but it still raises PropertyChanged; ScanAllProfiles and ScanSpecificProfiles
        /// name it in their DependsOn attributes.
        /// </summary>
        private Profiles ProfilesToScan
        {
            get
            {
                return _ProfilesToScan;
            }

            set
            {
                _ProfilesToScan = value;
                OnPropertyChanged("ProfilesToScan");
            }
        }

        private bool _ScanProfiles;
        public bool ScanProfiles {
            get
            {
                return _ScanProfiles;
            }

            set
            {
                _ScanProfiles = value;
                OnPropertyChanged("ScanProfiles");
            }
        }

        /// <summary>
        /// False once ScanLPCompleted is set; SaveConfig then writes nothing.
        /// </summary>
        public bool EnableScanProfiles { get; set; }


        [DependsOn(new[] { "ProfilesToScan" })]
        public bool ScanAllProfiles
        {
            get
            {
                return ProfilesToScan == Profiles.All;
            }

            // Setting false is ignored, so the choice only changes when the other option is set to
            // true.
            set
            {
                if (value)
                {
                    ProfilesToScan = Profiles.All;
                }
            }
        }

        [DependsOn(new[] { "ProfilesToScan" })]
        public bool ScanSpecificProfiles
        {
            get
            {
                return ProfilesToScan == Profiles.Specific;
            }

            set
            {
                if(value)
                {
                    ProfilesToScan = Profiles.Specific;
                }
            }
        }

        /// <summary>
        /// Tokens accepted by the credential dialog. SaveConfig stores them only for an enabled
        /// Specific choice.
        /// </summary>
        public ObservableCollection<SmrUserToken> UsersList { get; set; }

        internal TAS_ScanOtherUserProfilesVM(TAS_ScanOtherUserProfiles control)
            : base(control)
        {
            Init();
        }

        #region Commands

        public ICommand AddUserCmd
        {
            get
            {
                return new RelayCommand( this.AddUser );
            }
        }

        /// <summary>
        /// The dialog validates input with AuthenticateUser. A null result, such as a cancel, adds
        /// nothing, but UsersList is re-notified either way. Any exception is reported, not
        /// rethrown.
        /// </summary>
        private void AddUser(object o)
        {
            try
            {
                SmrUserToken userToken = PasswordRequestViewModel<SmrUserToken>.ShowDialog(
                    "EnterCredentialsForSMRUser_LT",
                    "AddUser_LT",
                    this.AuthenticateUser,
                    ""
                );

                if (userToken != null)
                {
                    UsersList.Add(userToken);
                }
                OnPropertyChanged("UsersList");
            }
            catch (Exception ex)
            {
                ex.ReportToAlvovio();
            }
        }

        public ICommand RemoveUsersCmd
        {
            get
            {
                return new RelayCommand( this.RemoveUsers );
            }
        }

        /// <summary>
        /// The selection is copied before removing for the same reason as on the custom-files page.
        /// Items that are not SmrUserToken are skipped, and a null or wrongly typed parameter
        /// throws and is reported.
        /// </summary>
        private void RemoveUsers(object selected)
        {
            try
            {
                foreach (object o in new List<object>((IEnumerable<object>)selected))
                {
                    SmrUserToken item = (o as SmrUserToken);

                    if(item != null)
                    {
                        UsersList.Remove(item);
                    }
                }

                OnPropertyChanged("UsersList");
            }
            catch (Exception ex)
            {
                ex.ReportToAlvovio();
            }
        }

        internal void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            OnPropertyChanged("EnableRemoveUsers");
        }

        /// <summary>
        /// True for any non-empty selection, since no user entry is locked.
        /// </summary>
        public bool EnableRemoveUsers
        {
            get
            {
                return View.Users.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// The configuration page uses this, together with the custom-files page, to decide whether
        /// to open the advanced section.
        /// </summary>
        internal bool IsOptionSelected
        {
            get
            {
                return ScanProfiles;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Stored tokens preselect Specific, otherwise All is chosen; for example, two stored
        /// tokens give Specific with both listed. A null Current leaves UsersList null.
        /// </summary>
        private void Init()
        {
            ThreatScanSettings settings = ThreatScanSettings.Current;

            if(settings != null)
            {
                ScanProfiles = settings.ScanUserProfiles;
                EnableScanProfiles = ! settings.ScanLPCompleted;

                if (settings.UserTokens.Count > 0)
                {
                    ScanSpecificProfiles = true;
                }
                else
                {
                    ScanAllProfiles = true;
                }

                UsersList = new ObservableCollection<SmrUserToken>(settings.UserTokens);
            }
        }

        /// <summary>
        /// Saves only while EnableScanProfiles is true. The token list is kept for Specific with
        /// profiles on and cleared otherwise. For example, Specific with three users but
        /// ScanProfiles false stores an empty list, so the next Init preselects All.
        /// </summary>
        internal void SaveConfig()
        {
            if (EnableScanProfiles)
            {
                ThreatScanSettings settings = ThreatScanSettings.Current;

                settings.ScanUserProfiles = ScanProfiles;

                if (ScanProfiles && ScanSpecificProfiles)
                {
                    settings.UserTokens = new List<SmrUserToken>(UsersList);
                }
                else
                {
                    settings.UserTokens = new List<SmrUserToken>();
                }
            }
        }
        #endregion

        /// <summary>
        /// Signs the user on (interactive logon) to get the token and SID that the threat scan
        /// uses for the user's profile; false when Windows refuses the name or password.
        /// </summary>
        private bool AuthenticateUser(string username, Alvovio.Diag.Framework.WinApi.SdSecureString password, out SmrUserToken userToken)
        {
            userToken = null;
            // A name without a backslash is treated as an account on this machine. "SALES\svc" is
            // split at the first backslash into domain "SALES" and user "svc".
            string domain = Environment.MachineName, user = username;
            int slash = username.IndexOf('\\');
            if (slash >= 0)
            {
                domain = username.Substring(0, slash);
                user = username.Substring(slash + 1);
            }
            IntPtr token;
            // Interactive logon (2) with the default provider. On failure it returns false and
            // userToken stays null.
            if (!LogonUser(user, domain, password.GetStringInsecure(), LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
                return false;
            // Translate throws if the account cannot be mapped to a SID, and that exception leaves
            // this method.
            var sid = new NTAccount(domain, user).Translate(typeof(SecurityIdentifier)).Value;
            // The token keeps the name as the user typed it, not the split parts.
            userToken = new SmrUserToken(username, sid, token);
            return true;
        }

        /// <summary>
        /// Values of the Win32 constants for an interactive logon and the default logon provider.
        /// </summary>
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_PROVIDER_DEFAULT = 0;

        [System.Runtime.InteropServices.DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);
    }
}
