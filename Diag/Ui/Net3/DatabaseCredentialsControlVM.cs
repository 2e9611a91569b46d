/*
 * Hosts the database credentials control as an advanced scan option outside the wizard, where the
 * shared DatabaseCredentialsUiModel does the work. The UiModel calls back through
 * IUserOfDatabaseCredentialsModel: CanProceed drives the scan dialog's Next button, Proceed
 * advances the dialog, and FocusField finds a control by Tag in the visual tree. Loading and Apply
 * go straight to the UiModel, and calls that touch ScanDialog do nothing while it is null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Diag.Ui.Net3.ScanPages;

namespace Alvovio.Diag.Ui.Net3
{
    // These classes are not related to the step. 
    // For back-compatibility the inheritance is as follows: UserCtrlVM<DbCredentials> VM. VM ref to IUserOfDatabaseCredentialsModel, which updated by model.
    public class DatabaseCredentialsControlVM : UserControlViewModel<DatabaseCredentials>, Alvovio.Help.IAdvancedScanOptionsUi, IUserOfDatabaseCredentialsModel
    {
        public DatabaseCredentialsUiModel UiModel { get; private set; }
        private readonly DbCredentialsControlModel _DbCredModel;

        public Alvovio.Help.IScanPageUi ScanDialog { get; set; }

        public string Key { get { return _DbCredModel.Key; } }
        public string TitleLTID { get { return _DbCredModel.TitleLTID; } }

        public DatabaseCredentialsControlVM(DbCredentialsControlModel dbCredModel)
        {
            _DbCredModel = dbCredModel;

            UiModel = new DatabaseCredentialsUiModel(this, dbCredModel);
        }

        protected override void OnLoaded()
        {
            UiModel.OnLoaded();
        }

        public void Apply()
        {
            UiModel.Apply();
        }

        public void OnCategorySelectionChanged(IEnumerable<CategoryType> categories)
        {
        }

        public void EnableProactiveServicesScan(bool enable, string product)
        {
            // Turns the Health category on or off for the given product when the user ticks or
            // unticks database use.
            if (ScanDialog != null)
                ScanDialog.SetScanEnableStatus(enable, product, CategoryType.Health);
        }

        public bool IsVisible { get { return _DbCredModel.IsVisible; } }
        
        #region IUserOfDatabaseCredentials members
        public bool CanProceed
        {
            set
            {
                if (ScanDialog != null)
                    ScanDialog.EnableNextButton = value;
            }
        }

        public void Proceed()
        {
            if (ScanDialog != null)
                ScanDialog.MoveNext();
        }
        
        /// <summary>
        /// Does nothing when the view or its Fields panel is not built yet; the UiModel also
        /// records the id, so a control created later can focus itself when it initializes.
        /// </summary>
        public void FocusField(string id)
        {
            if (View == null || View.Fields == null) return;
            Control ctrl = FindControlWithTag(View.Fields, id);
            if (ctrl != null) FocusControl(View.Fields, ctrl);
        }

        DatabaseCredentials IUserOfDatabaseCredentialsModel.View { get { return this.View; } }


        #endregion

        internal static void FocusControl(FrameworkElement parent, Control control)
        {
            try
            {
                // Focus sets keyboard focus, and SetFocusedElement records the control as focused
                // within the parent's focus scope. Any exception is swallowed, so a failed focus
                // never reaches the caller.
                control.Focus();
                FocusManager.SetFocusedElement(parent, control);
            }
            catch { }
        }

        internal static Control FindControlWithTag(DependencyObject parent, string tag)
        {
            // Searches the visual tree depth-first, checking each child and then its descendants
            // before moving to the next sibling. The first control whose Tag string equals tag
            // wins, and null means there is no match.
            int n = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < n; ++i)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var control = child as Control;
                if (control != null && control.Tag != null && control.Tag.ToString() == tag)
                {
                    return control;
                }
                control = FindControlWithTag(child, tag);
                if (control != null && control.Tag != null && control.Tag.ToString() == tag)
                {
                    return control;
                }
            }
            return null;
        }
    }
}
