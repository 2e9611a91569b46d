using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// This step is used to get database credentials from the user.
    /// Control and UiModel are not dependent.
    /// </summary>
    public class DatabaseCredentialsStep : ScanStep
    {
        /// <summary>
        /// Read by the page VM's TopSection; null unless the owner sets it.
        /// </summary>
        public FrameworkElement TopSection { get; set; }

        public DatabaseCredentialsStep(ScanOverlayVM dialog, DbCredentialsModel dbCredentialsModel)
            : base(dialog)
        {
           Title = "DbCredentials_LT"; 
           // The only page of this step. It shares the DbCredentialsModel passed in here.
           AddPage(new DatabaseCredentialsStepPageVM(this, dbCredentialsModel));
        }
    }
}
