using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A user name and password read from a login widget or dialog.
    /// </summary>
    public interface ILoginCredentials
    {
        string Username { get; }
        SdSecureString Password { get; }
    }

    /// <summary>
    /// A user name and its password kept as a secure string (password and proxy dialogs).
    /// </summary>
    public class SecureCredentials : ILoginCredentials
    {
        public string Username { get; set; }
        public SdSecureString Password { get; set; }
    }
}
