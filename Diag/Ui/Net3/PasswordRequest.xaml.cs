/*
 * A modal dialog asks for credentials and passes them to a caller-supplied validator. The static
 * ShowDialog creates the view model and returns the validator's result. The OK command keeps that
 * result and closes the dialog when the check passes.
 */
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Asks for a user name and password.
    /// </summary>
    public partial class PasswordRequest : Window
    {
        public PasswordRequest()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Shows the password dialog until the validator accepts what was entered (its result is
    /// returned) or the user cancels (default is returned).
    /// </summary>
    public class PasswordRequestViewModel<T> : WindowViewModel<PasswordRequest>
    {
        /// <summary>
        /// The check and the value it produces come from one call; returning false keeps the dialog
        /// open for another try.
        /// </summary>
        public delegate bool Validator(string username, SdSecureString password, out T result);
        public delegate bool PlainValidator(string username, string password, out T result);

        private readonly Validator _Validator;
        private string _ErrorText;

        /// <summary>
        /// Private, so callers use the static ShowDialog overloads, which read Result only after a
        /// true dialog result.
        /// </summary>
        private PasswordRequestViewModel(string message, string title, Validator validator, string username)
        {
            Message = message;
            Title = title;
            Username = username;
            _Validator = validator;
        }

        public string Message { get; private set; }
        public string Title { get; private set; }
        public string Username { get; set; }
        public T Result { get; private set; }

        public string ErrorText
        {
            get { return _ErrorText; }
            set { _ErrorText = value; OnPropertyChanged("ErrorText"); }
        }

        public ICommand OkCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    T result;
                    if (_Validator(Username, new SdSecureString(View.Password), out result))
                    {
                        Result = result;
                        View.DialogResult = true;
                    }
                    else
                    {
                        // On failure the error text is set and the password box is cleared so the
                        // next try starts empty.
                        ErrorText = "InvalidCredentials_LT";
                        View.Password.Clear();
                    }
                });
            }
        }

        public static T ShowDialog(string message, string title, Validator validator, string username)
        {
            var vm = new PasswordRequestViewModel<T>(message, title, validator, username);
            // Any dialog result other than true, including null, gives default(T), for example
            // null for a reference type.
            return vm.ShowDialog() == true ? vm.Result : default(T);
        }

        /// <summary>
        /// For callers that check the password as plain text (FTP credentials).
        /// </summary>
        public static T ShowDialog(string message, string title, PlainValidator validator, string username)
        {
            // Adapts a plain-text validator by turning the secure password back into a string with
            // GetStringInsecure before each check.
            return ShowDialog(message, title, (string user, SdSecureString password, out T result) =>
                validator(user, password.GetStringInsecure(), out result), username);
        }
    }
}
