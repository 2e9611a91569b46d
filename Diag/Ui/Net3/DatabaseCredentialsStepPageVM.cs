/*
 * Hosts the same credentials control as a wizard step page, reusing DatabaseCredentialsUiModel
 * with this page as its callback target. CanProceed is stored locally and announced as
 * IsNextEnabled, so Next stays disabled until the UiModel allows it, and Back is never allowed.
 * The credential is saved whenever the wizard navigates away from the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag;
using Alvovio.Diag.Ui.Net3;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    public class DatabaseCredentialsStepPageVM : ScanStepPageVM<DatabaseCredentials>, IUserOfDatabaseCredentialsModel
    {
        public DatabaseCredentialsUiModel UiModel { get; private set; }

        #region class members
        private DatabaseCredentialsStep DbcStep;
        #endregion

        
        public override bool IsVisible { get { return true; } }
        public override bool IsBackAllowed { get { return false; } }
        
        private bool _IsNextEnabled = false;
        public override bool IsNextEnabled { get { return _IsNextEnabled; } }

        public DatabaseCredentialsStepPageVM(DatabaseCredentialsStep step, DbCredentialsModel dbCredModel)
        {
            // Gives the base Step and the typed DbcStep the same object, so TopSection can be read
            // from the step.
            this.Step = DbcStep = step; // define both steps (base and extended) to the same step(our step).
            UiModel = new DatabaseCredentialsUiModel(this, dbCredModel);
        }

        protected override void OnLoaded()
        {
            UiModel.OnLoaded();
        }

        /// <summary>
        /// Saves whether or not database use is ticked and always returns true, so this page never
        /// blocks navigation.
        /// </summary>
        public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType) 
        {
            // The database credentials step page VM save the credential only on wizard navigation event.
            UiModel.CredModel.Credential.Save();
            return true;
        }

        #region IUserOfDatabaseCredentials Members
        public bool CanProceed 
        { 
            set 
            { 
                _IsNextEnabled = value;
                // Without this notification the wizard would not read IsNextEnabled again.
                OnPropertyChanged("IsNextEnabled");
            } 
        }

        public void Proceed()
        {
            ScanDialog.MoveNext();
        }

        /// <summary>
        /// Unlike DatabaseCredentialsControlVM, this page does not change scan categories.
        /// </summary>
        public void EnableProactiveServicesScan(bool enable, string product)
        {
        }

        public FrameworkElement TopSection
        {
            get 
            { 
                if (DbcStep != null)
                    return DbcStep.TopSection;
                return null;
            }
        }

        public void FocusField(string id)
        {
            if (View == null || View.Fields == null) return;
            Control ctrl = DatabaseCredentialsControlVM.FindControlWithTag(View.Fields, id);
            if (ctrl != null) DatabaseCredentialsControlVM.FocusControl(View.Fields, ctrl);
        }

        DatabaseCredentials IUserOfDatabaseCredentialsModel.View { get { return this.View; } } 

        #endregion
    }
}
