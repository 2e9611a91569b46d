/*
 * Holds the state and behavior of the database credentials form and reports back through
 * IUserOfDatabaseCredentialsModel, so the same logic serves the wizard page and the options
 * control. OnLoaded builds the credential once plugins are ready, copies its items into Fields,
 * and then either tests the connection automatically or focuses the first empty field. Edits from
 * the view arrive through TextUpdated and the password box handlers, which clear any earlier
 * success. Proceeding is allowed when database use is off or the last test succeeded, and
 * TestDbCmd runs the test in the background and reports either success or the error message.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Database.ProdScan;

using SymHelpUi3 = Alvovio.Diag.Ui.Net3.BrileRoUi3;
using Globals = Alvovio.Help.Globals;
namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Implements all DatabaseCredentials control logic,
    /// can operate from inside ControlVM as well as
    /// from inside StepPageVM.
    /// Must be referenced by control 
    /// with Alvovio.Diag.Ui.Net3.DatabaseCredentialsUiModel UiModel{get;}
    /// 
    /// In regard of focusing the fields,
    /// the ScanModel itself has no WPF classes.
    /// Instead we're on UI therad with handling WPF events and things 
    /// So, in Pass1 we pass ID of an ICredField instead of WPF element to focus,
    /// On Pass2 UI understands which field it should focus on and yo do the thing
    /// </summary>
    public class DatabaseCredentialsUiModel : UiPropertyChange
    {
        // This is the view model, which use this model.
        private readonly IUserOfDatabaseCredentialsModel _UserOfThis;

        #region Class members
        private bool _IsAutotesting = false;
        private bool _IsSuccessful = false;
        private string _ErrorMessage;
        private bool _IsUseDbChecked = false;
        private bool _isTestButtonEnabled;
        private bool _isTesting;
        private bool _Inited;
        #endregion

        #region Propertty IsSuccessful
        public bool IsSuccessful
        {
            get { return _IsSuccessful; }
            set
            {
                _IsSuccessful = value;

                // Proceeding is allowed when the test passed or the database is not used; for
                // example, with the box ticked and no successful test, Next stays disabled.
                _UserOfThis.CanProceed = value || !IsUseDbChecked;
                OnPropertyChanged("IsSuccessful");
            }
        }
        #endregion
        #region Property CredModel
        public DbCredentialsModel CredModel { get; private set; }
        #endregion

        #region UseDbStr
        public string UseDbStr
        {
            get
            {
                return CredModel.IsDbRequired?"DbRequired_LT"
                                            :"DbOptional_LT";
            }
        }
        #endregion

        #region ErrorMessage
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; OnPropertyChanged("ErrorMessage"); }
        }
        #endregion
        #region IsError
        [DependsOn("ErrorMessage")]
        public bool IsError { get { return !string.IsNullOrEmpty(ErrorMessage); } }
        #endregion

        #region IsUseDbChecked
        public bool IsUseDbChecked
        {
            get{ return _IsUseDbChecked; }
            set
            {
                _IsUseDbChecked = value;

                // Applies the same rule as IsSuccessful to the new checkbox value, so unticking
                // always allows proceeding.
                _UserOfThis.CanProceed = IsSuccessful || !value;
                
                // A credential with no product has no scan category to toggle.
                if (!string.IsNullOrEmpty(CredModel.Credential.ForProduct))
                {
                    _UserOfThis.EnableProactiveServicesScan(value, CredModel.Credential.ForProduct);
                }

                OnPropertyChanged("IsUseDbChecked");

                if (value)
                {
                    // Only ticking moves the focus, since an unticked form needs no input.
                    FocusFirstUnfilledFieldIfNeeded();
                }
            }
        }
        #endregion
        #region IsTestButtonEnabled
        [DependsOn("IsTesting", "IsSuccessful", "IsUseDbChecked")]
        public bool IsTestButtonEnabled
        {
            // The stored flag only says that all data is present; the button is also off during a
            // test, after a success, and while database use is unticked.
            get { return _isTestButtonEnabled && !IsTesting && !IsSuccessful && IsUseDbChecked; }
            set { _isTestButtonEnabled = value; OnPropertyChanged("IsTestButtonEnabled"); }
        }
        #endregion
        #region IsTesting
        public bool IsTesting
        {
            get { return _isTesting; }
            set { _isTesting = value; OnPropertyChanged("IsTesting"); }
        }
        #endregion
        #region Fields
        public ObservableCollection<ICredField> Fields { get; set; }
        #endregion

        
        public DatabaseCredentialsUiModel(IUserOfDatabaseCredentialsModel userOfThis, DbCredentialsModel credModel)
        {
            _UserOfThis = userOfThis;
            CredModel = credModel;           
            Fields = new ObservableCollection<ICredField>();
        }

        
        public void OnLoaded()
        {
            // Stops Fields from being filled twice when the view is loaded again.
            if (_Inited) return;

            // When the credential model is not waiting, plugins count as loaded and the form is
            // filled right away; otherwise filling waits until initial data collection completes.
            if (!CredModel.IsWaitingForPlugins)
                OnPluginsLoaded(null, null);
            else
            {
                CredModel.IsWaitingForPlugins = true;
                SymHelpUi3.Current.Startup.InitialDataCollectionCompleted.Subscribe(OnPluginsLoaded);
            }

            _Inited = true;
        }


        internal void TextUpdated()
        {
            // Any edit cancels an earlier successful test, which also withdraws CanProceed while
            // database use is ticked.
            IsSuccessful = false;
            IsTestButtonEnabled = CredModel.Credential.IsAllDataProvided;
        }

        internal void TextBoxInitialized(Control c)
        {
            // A null Tag compares as an empty string. A control focuses itself when its Tag
            // matches the field recorded by FocusFirstUnfilledFieldIfNeeded, which covers controls
            // that did not exist when focus was first requested.
            if ((c.Tag ?? "").ToString() == FocusedField)
                c.Focus();
        }

        /// <summary>
        /// Called after plugins have detected their running/connection state
        /// Since this is ascanner, we need to init the new creds and put them to the screen.
        /// 
        /// </summary>
        private void OnPluginsLoaded(object sender, EventArgs e)
        {
            // Without a present user database nothing is created, Fields stays empty and
            // IsWaitingForPlugins keeps its value.
            if (!Help.Globals.UserSdb.Current.IsPresent)
                return;

            bool b = false; // test connection at startup

            if (CredModel.CreateCredential() != null)
            {
                // This runs before Fields is filled, so the focus attempt inside the setter finds
                // no field; the final branch below repeats it once the fields exist.
                IsUseDbChecked = CredModel.IsDbRequired || CredModel.IsDbDefault;
                IsTestButtonEnabled = CredModel.Credential.IsAllDataProvided;

                foreach (var item in CredModel.Credential.Items)
                    Fields.Add(item);

                OnPropertyChanged("Fields");

                string errorMesg;

                // An initial error is shown instead of testing; only a credential with no such
                // error and all data provided is tested automatically.
                if (CredModel.Credential.HasInitialErrorState(out errorMesg))
                {
                    ErrorMessage = errorMesg;
                }
                else if (CredModel.Credential.IsAllDataProvided)
                {
                    b = true;
                }
            }
            else
            {
                ErrorMessage = "NoDbCredCreated_LT";
            }

            CredModel.IsWaitingForPlugins = false;

            if (b)
            {
                _IsAutotesting = true;
                TestDbCmd.Execute(null);
            }
            else
            {
                FocusFirstUnfilledFieldIfNeeded();
            }
        }

        /// <summary>
        /// Passes every change in password box to the ICredField implementation
        /// </summary>
        /// <param name="passwordBox"></param>
        internal void PasswordBoxChanged(PasswordBox passwordBox)
        {
            // The password box Tag must equal the Id of a CredFieldSecureString item, and on every
            // change the field gets a new secure string built from the current password.
            var fld = (CredFieldSecureString)CredModel.Credential.Items.Find(p => p.Id == (string)passwordBox.Tag);
            fld.Value = SdFactory.Create<Alvovio.Help.SdSecureStringBase>().SetFrom(passwordBox.Password);
            TextUpdated();
        }

        /// <summary>
        /// Initializes a password box with the initial value of the ICredField implementation
        /// </summary>
        /// <param name="passwordBox"></param>
        internal void PasswordBoxInitialized(PasswordBox passwordBox)
        {
            var fld = (CredFieldSecureString)CredModel.Credential.Items.Find(p => p.Id == (string)passwordBox.Tag);
            // A field without a value leaves the box empty.
            passwordBox.Password = fld.Value == null ? null : fld.Value.GetStringInsecure();
        }




        public ICommand TestDbCmd
        {
            // Each read of this property builds a new command. The command clears the error and
            // marks testing, runs Test through the background worker, and in the completion
            // delegate sets IsSuccessful on Success or copies the credential's error message
            // otherwise.
            get { return new RelayCommand(o =>
            {
                IsTesting = true;
                ErrorMessage = null;
                SdBackgroundWorker.Do(DoVerifyConnection, () =>
                {
                    IsTesting = false;
                    if (CredModel.Credential.Status == DatabaseCredential.StatusType.Success)
                    {
                        IsSuccessful = true;
                    }
                    else
                    {
                        ErrorMessage = CredModel.Credential.ErrorMesg;
                    }

                    _IsAutotesting = false;
                });
            });}
        }

        private void DoVerifyConnection(BackgroundWorker obj)
        {
            CredModel.Credential.Test();
        }


        // --------------- DatabaseCredentials.Apply ----------------
        public void Apply()
        {
            // Nothing is saved while database use is unticked.
            if (IsUseDbChecked)
            {
                CredModel.Credential.Save();
            }
        }

        #region Focusing
        /// <summary>
        /// init: pass value to the control.
        /// control: pass value back to the mode. 
        /// </summary>
        internal string FocusedField { get; set; }

        internal void FocusFirstUnfilledFieldIfNeeded()
        {
            // Focusing is skipped when all data is already provided; otherwise the first
            // displayed, empty and unlocked field in Fields order is chosen.
            if (_UserOfThis != null && CredModel != null && CredModel.Credential != null
                && !CredModel.Credential.IsAllDataProvided && Fields != null)
            {
                foreach (var fld in Fields)
                {
                    if (fld != null && fld.IsDisplayed && fld.IsEmpty && !fld.IsLocked)
                    {
                        // FocusField handles controls that already exist, and FocusedField lets
                        // TextBoxInitialized focus a control created later.
                        _UserOfThis.FocusField(fld.Id);
                        FocusedField = fld.Id;
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
