/*
 * Describes the service endpoints a session can use, namely the authentication proxy, web service,
 * token revoke address and upload servers, and keeps one of them as the process-wide current
 * endpoint. SetUrlEndpoint picks and caches that endpoint, which is either the consumer endpoint,
 * the production entry or one chosen through a display. GetUrlEndpoint then returns the cached
 * endpoint. IsSSOUrl sorts a browser URL by scheme, host and path into a ServiceType that names
 * which sign-in related page it is.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services.Protocols;

using Newtonsoft.Json;

using Alvovio.Diag;
using Alvovio.Diag.Framework.Sfdc;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Framework.HTTP;

namespace Alvovio.Diag.Framework
    {
    public class UrlEndpoint: NotifyPropertyChanged
        {
        /// <summary>
        /// Each server address is read through ApplicationSettings.Get under its key, with the
        /// literal given as the fallback value.
        /// </summary>
        internal static readonly SupportFtpUploader.UploadServer SftpMftPelnoFen = new SupportFtpUploader.UploadServer(Alvovio.Help.Settings.ApplicationSettings.Get("EvidenceUploadServer", "sftp://sftp.vendor.example/SymHelpTransfer"), "UPLOAD_USER", "UPLOAD_PASSWORD");
        private static readonly SupportFtpUploader.UploadServer FtpConsumerProd = new SupportFtpUploader.UploadServer(Alvovio.Help.Settings.ApplicationSettings.Get("AgentPickupUploadServer", "sftp://scp.consumer.example:22/mat-sftp/mat-data"), "CONSUMER_UPLOAD_USER", "CONSUMER_UPLOAD_PASSWORD");

        /// <summary>
        /// Has no AuthProxy, web service or evidence server, so IsSfdcAvailable is false for it
        /// while IsAgentPickUpAvailable is true.
        /// </summary>
        private static readonly UrlEndpoint _ConsumerEndpoint = new UrlEndpoint
            {
            IsProduction = true,
            DisplayName = "Alvovio Consumer PROD",
            AgentPickupUploadServer = FtpConsumerProd
            };

        /// <summary>
        /// Holds a single entry, so SetUrlEndpoint takes the production endpoint without showing
        /// the display.
        /// </summary>
        private static readonly List<UrlEndpoint> _UrlEndpoints = new List<UrlEndpoint>
            {
            #region ENTT PROD

            new UrlEndpoint
                {
                IsProduction = true,
                DisplayName = "Salesforce PROD (BH-PROD)",
                AuthProxy = Alvovio.Help.Settings.ApplicationSettings.Get("SfdcAuthProxy", "https://auth.vendor.example/AuthenticationServices/rest/identity/1.0/authenticate/saml"),
                SfdcWebService = Alvovio.Help.Settings.ApplicationSettings.Get("SfdcWebService", "https://crm.vendor.example/services/Soap/class/WSH"),
                OAuthRevoke = Alvovio.Help.Settings.ApplicationSettings.Get("SfdcOAuthRevoke", "https://login.salesforce.com/services/oauth2/revoke"),
                EvidenceUploadServer = SftpMftPelnoFen,
                MFTUploadServer = Alvovio.Help.Settings.ApplicationSettings.Get("MFTUploadServer", "sftp://sftp.vendor.example"),
                IsSSO = true,
                }

            #endregion
            };


        public string DisplayName { get; set; }
        public bool IsNotDisplayed { get; set; }

        public bool IsProduction { get; set; }
        public string AuthProxy { get; set; }
        /// <summary>
        /// Derives the SSO address by swapping the path tail:
        /// /AuthenticationServices/rest/identity/1.0/authenticate/saml becomes
        /// /AuthenticationServices/sso, the path that IsSSOHttpsUrl reports as AuthProxy; a null
        /// AuthProxy gives null.
        /// </summary>
        public string AuthProxySSO { get { return AuthProxy?.Replace("rest/identity/1.0/authenticate/saml", "sso"); } }
        public string SfdcWebService { get; set; }
        public string OAuthRevoke { get; set; }
        internal virtual SupportFtpUploader.UploadServer EvidenceUploadServer { get; set; }
        internal virtual SupportFtpUploader.UploadServer AgentPickupUploadServer { get; set; }
        internal virtual String MFTUploadServer { get; set; }

        /// <summary>
        /// Requires non-empty proxy and web service addresses and an evidence server.
        /// </summary>
        public bool IsSfdcAvailable { get { return !String.IsNullOrEmpty(AuthProxy) && !String.IsNullOrEmpty(SfdcWebService) && EvidenceUploadServer != null; } }
        public bool IsAgentPickUpAvailable { get { return AgentPickupUploadServer != null;  } }
        /// <summary>
        /// True only when at least one upload server is set and every server that is set uses SFTP:
        /// with both null it is false, and one non-SFTP server makes it false even if the other is
        /// SFTP.
        /// </summary>
        public bool IsSFTP
            {
            get
                {
                bool anyServerAvailable = false;
                bool allSftp = true;
                if (EvidenceUploadServer != null)
                    {
                    anyServerAvailable = true;
                    allSftp &= (EvidenceUploadServer.Protocol == SupportFtpUploader.UploadProtocol.Sftp);
                    }

                if (AgentPickupUploadServer != null)
                    {
                    anyServerAvailable = true;
                    allSftp &= (AgentPickupUploadServer.Protocol == SupportFtpUploader.UploadProtocol.Sftp);
                    }
                return anyServerAvailable && allSftp;
                }
            }
        /// <summary>
        /// Only a null check, so an empty string still counts as MFT being available.
        /// </summary>
        public bool IsMFT { get { return MFTUploadServer != null; } }
        public bool IsSSO { get; set; }

        /// <summary>
        /// Returns a new WSHServiceTLS12 on each call, typed as the base SOAP client.
        /// </summary>
        public static SoapHttpClientProtocol CreateWSHService()
            {
            return new WSHServiceTLS12();
            }

        /// <summary>
        /// Process-wide current endpoint, stored by SetUrlEndpoint and read by GetUrlEndpoint.
        /// </summary>
        private static UrlEndpoint _UrlEndpoint;

        /// <summary>
        /// Returns the cached endpoint unless force clears it, so consumer and display are ignored
        /// once a choice exists. If the display returns null or no production entry exists, nothing
        /// is cached and the next call chooses again.
        /// </summary>
        public static UrlEndpoint SetUrlEndpoint(IUrlEndpointDisplay display, bool force = false, bool consumer=false)
            {
            if (force)
                {
                _UrlEndpoint = null;
                }
            if (_UrlEndpoint != null)
                {
                return _UrlEndpoint;
                }

            if (consumer)
                {
                _UrlEndpoint = _ConsumerEndpoint;
                return _UrlEndpoint;
                }

            // Default to PROD server if there's no UI to display service list, or there's
            // only one URL listed.
            if (_UrlEndpoints.Count == 1 || display == null)
                {
                _UrlEndpoint = _UrlEndpoints.Find(p => p.IsProduction);
                return _UrlEndpoint;
                }
            else
                {
                // Entries marked IsNotDisplayed are left out of the choices offered.
                _UrlEndpoint = display.Display(_UrlEndpoints.FindAll(p => !p.IsNotDisplayed));
                return _UrlEndpoint;
                }
            }
        /// <summary>
        /// Throws until SetUrlEndpoint has stored an endpoint.
        /// </summary>
        public static UrlEndpoint GetUrlEndpoint()
            {
            if (_UrlEndpoint == null)
                {
                throw new Exception("_UrlEndpoint has not been set by SetUrlEndpoint(IUrlEndpointDisplay display)");
                }
            return _UrlEndpoint;
            }

        public enum ServiceType
            {
            None,
            InPage,
            AuthProxy,
            AlvovioID,
            SymAccount_LoginPage,
            SymAccount_Authenticate,
            GoogleRecaptcha,
            AdobeAnalytics,
            }

        /// <summary>
        /// Uri reports the scheme in lowercase, so these labels match however the URL was written;
        /// any other scheme gives None.
        /// </summary>
        public static ServiceType IsSSOUrl(Uri url)
            {
            switch (url.Scheme)
                {
                case "javascript":
                case "about":
                    {
                    return ServiceType.InPage;
                    }
                case "http":
                    {
                    return IsSSOHttpUrl(url);
                    }
                case "https":
                    {
                    return IsSSOHttpsUrl(url);
                    }
                }
            return ServiceType.None;
            }

        /// <summary>
        /// Plain HTTP is recognised only for the portal login page, whose path is compared in
        /// lowercase so its capitalisation does not matter.
        /// </summary>
        private static ServiceType IsSSOHttpUrl(Uri url)
            {
            string host = url.DnsSafeHost;
            string path;
            if (host == "www.vendor.example")
                {
                path = url.AbsolutePath.ToLowerInvariant();
                if (path == "/login-vendor.html")
                    {
                    return ServiceType.AlvovioID;
                    }
                return ServiceType.None;
                }
            return ServiceType.None;
            }

        /// <summary>
        /// Matches the host exactly, then checks the path where needed. Portal paths are lowercased
        /// before comparison, while authentication and account paths are compared case-sensitively.
        /// Login hosts match on any path.
        /// </summary>
        private static ServiceType IsSSOHttpsUrl(Uri url)
            {
            string host = url.DnsSafeHost;
            string path;
            switch (host)
                {
                // Portal
                case "www.vendor.example":
                case "www-uat.vendor.example":
                    {
                    path = url.AbsolutePath.ToLowerInvariant();
                    if (path == "/login-vendor.html")
                        {
                        return ServiceType.AlvovioID;
                        }
                    return ServiceType.None;
                    }
                // Authentication Service
                case "auth-dev1.vendor.example":
                case "auth-dev.vendor.example":
                case "auth-stg1.vendor.example":
                case "auth-stg.vendor.example":
                case "auth.vendor.example":
                    {
                    path = url.AbsolutePath;
                    if (path == "/AuthenticationServices/sso")
                        {
                        return ServiceType.AuthProxy;
                        }
                    return ServiceType.None;
                    }

                // ID/Login
                case "login-dev.vendor.example":
                case "login-int.vendor.example":
                case "login-beta.vendor.example":
                case "login.vendor.example":
                    {
                    return ServiceType.AlvovioID;
                    }

                // SymAccount
                case "account-dev.vendor.example":
                case "account-stg.vendor.example":
                case "account.vendor.example":
                    {
                    path = url.AbsolutePath;
                    switch (path)
                        {
                        case "/SymAccount/idp/sso/post":
                            {
                            return ServiceType.SymAccount_LoginPage;
                            }
                        case "/SymAccount/processLogin.do":
                            {
                            return ServiceType.SymAccount_Authenticate;
                            }
                        default:
                            {
                            return ServiceType.None;
                            }
                        }
                    }

                // Google
                case "www.google.com":
                    {
                    // Only paths under /recaptcha/ count; any other path on this host breaks out
                    // of the switch and gives None.
                    if (url.AbsolutePath.StartsWith("/recaptcha/"))
                        {
                        return ServiceType.GoogleRecaptcha;
                        }
                    break;
                    }

                // Adobe Analytics
                case "analytics.vendor.example":
                    {
                    // Any path on the analytics host counts.
                    return ServiceType.AdobeAnalytics;
                    }
                }
            return ServiceType.None;
            }
        }
     }
