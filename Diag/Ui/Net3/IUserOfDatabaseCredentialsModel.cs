using System.Windows;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The data context of the DatabaseCredentials view.
    /// </summary>
    public interface IUserOfDatabaseCredentials
    {
        DatabaseCredentialsUiModel UiModel { get; }
    }

    /// <summary>
    /// The page that shows a DatabaseCredentialsUiModel; the model calls back through it.
    /// </summary>
    public interface IUserOfDatabaseCredentialsModel : IUserOfDatabaseCredentials
    {
        bool CanProceed { set; }
        void Proceed();
        void EnableProactiveServicesScan(bool enable, string product);
        void FocusField(string id);
        DatabaseCredentials View { get; }
    }

    /// <summary>
    /// Makes the database credential that DbCredentialsModel edits.
    /// </summary>
    public interface ICreateDatabaseCredential
    {
        DatabaseCredential CreateCredential();
    }
}
