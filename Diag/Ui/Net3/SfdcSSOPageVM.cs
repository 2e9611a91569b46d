using System;
using System.Web;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Drives the single sign-on page: opens the endpoint's SSO address and, when the browser is
    /// sent back to the authentication service with the signed-in identity, hands it to the login
    /// page (LoginSSO).
    /// </summary>
    public class SfdcSSOPageVM : SfdcSessionViewModel<SfdcSSOPage>
    {
        /// <summary>
        /// The identity that single sign-on returns (SfdcSession.AuthenticateSSO's arguments).
        /// </summary>
        public class SSOResult
        {
            public string uid { get; set; }
            public string email { get; set; }
            public string assertion { get; set; }
            public string jwt { get; set; }
        }

        public SfdcSSOPageVM(SfdcSSOPage view)
            : base(view)
        {
            _Buttons = new ButtonItem[]
            {
                new ButtonItem { Label = "Back_LT", Command = new RelayCommand(o => Parent.CurrentPage = SfdcUploadVM.Page.Login) },
            };
        }

        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.SSO; }
        }

        /// <summary>
        /// Starts the sign-in again; with keepSession false the browser is sent to the SSO start
        /// address.
        /// </summary>
        public void Reset(bool keepSession)
        {
            base.Reset();
            if (!keepSession)
            {
                var address = UrlEndpoint.GetUrlEndpoint().AuthProxySSO;
                if (!string.IsNullOrEmpty(address))
                    View.Browser.Navigate(new Uri(address));
            }
        }

        /// <summary>
        /// True when the address is the authentication service's answer carrying the identity; the
        /// login then continues on the login page.
        /// </summary>
        internal bool OnNavigating(Uri uri)
        {
            if (UrlEndpoint.IsSSOUrl(uri) != UrlEndpoint.ServiceType.AuthProxy)
                return false;
            var query = HttpUtility.ParseQueryString(uri.Query);
            var result = new SSOResult
            {
                uid = query["uid"],
                email = query["email"],
                assertion = query["assertion"],
                jwt = query["jwt"],
            };
            if (string.IsNullOrEmpty(result.assertion))
                return false;
            Parent.CurrentPage = SfdcUploadVM.Page.Login;
            Parent.View.LoginPage.ViewModel.LoginSSO(result);
            return true;
        }
    }
}
