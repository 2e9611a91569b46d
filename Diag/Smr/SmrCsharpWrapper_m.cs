/*
 * Builds the native SMR scanner from editable settings, and checks whether the reputation service
 * answers for this tool's own file. SmrSetting holds the scan switches, the impersonation tokens
 * and the proxy settings, whose user name and password live in the shared
 * Globals.ProxyProperties.Current. CreateSmr copies these into a new SmrConfiguration and
 * constructs Smr from it. The same proxy rules are applied in CreateSmr and in
 * SmrProxySettings.GetProxyConfig, which feeds the reputation query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using System.Xml.Serialization;
using Alvovio.Diag.Os;
using static Alvovio.Diag.Framework.WinApi.EventTracing;
using Alvovio.Help;
using Alvovio.Help.DC.OS.Files;
using static Alvovio.Diag.Framework.WinApi.Network;
using Globals = Alvovio.Help.Globals;
using Process = Alvovio.Diag.Framework.WinApi.Process;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Smr wrapper
    /// </summary>
    public abstract class SmrScan : SmrScanBase
    {
        private SmrType _smrType;

        protected override string ScanType { get { return _smrType.ToString(); } }

        /// <summary>
        /// Passes through to SmrSetting, so assigning a new SmrSetting changes what these
        /// properties report.
        /// </summary>
        public bool IsScanRootKit
        {
            get { return SmrSetting.ScanRootKit; }
            set { SmrSetting.ScanRootKit = value; }
        }

        public bool ScanAllUserProfiles
        {
            get { return SmrSetting.ScanAllUsers; }
            set { SmrSetting.ScanAllUsers = value; }
        }

        public List<SmrUserToken> UserTokens
        {
            get { return SmrSetting.ScanAsUsers; }
        }

        /// <summary>
        /// CreateSmr reads this when it is called, so edit it before that call.
        /// </summary>
        public SmrSetting SmrSetting { get; set; }
 
        /// <summary>
        /// Initializes a new instance of the Smr Scan class
        /// </summary>
        public SmrScan(SmrType type)
        {
            _smrType = type;
            SmrSetting = new SmrSetting(); 
        }

        /// <summary>
        /// Creates an Smr instance
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns>returns whether restart is required before scan can proceed</returns>
        public override bool CreateSmr(string machineId)
        {
            // A new configuration is made on each call, and the options below are set only when
            // their setting applies.
            SmrConfiguration = new SmrConfiguration(machineId);
            SmrConfiguration.ExcludeClass3Signed = false;
            SmrConfiguration.ScanAllUsers = SmrSetting.ScanAllUsers;

            // Current user
            if (SmrSetting.ScanAsUsers.Count > 0)
            {
                // The process's own identity is added first, and only when other users are listed.
                // An empty list adds no users at all.
                using (var token = Process.OpenTokenForImpersonation())
                {
                    var user = new SmrUser();
                    user.SetUser(token.Handle);
                    SmrConfiguration.ScanAsUsers.Add(user);
                }
            }

            // Impersonated users
            foreach (var impersonatedUser in SmrSetting.ScanAsUsers)
            {
                // One bad token aborts the whole call with that user's name, so Smr is not
                // rebuilt.
                try
                {
                    var user = new SmrUser();
                    user.SetUser(impersonatedUser.Token);
                    SmrConfiguration.ScanAsUsers.Add(user);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error adding user " + impersonatedUser.Username, ex);
                }
            }


            // When both rootkit flags are set, UseRootKitResults wins because it is assigned
            // second.
            if (SmrSetting.ScanRootKit)
            {
                SmrConfiguration.RootkitDetectionMode = RootkitDetectionMode.FullScan;
            }
            if(SmrSetting.UseRootKitResults)
            {
                SmrConfiguration.RootkitDetectionMode = RootkitDetectionMode.UseRootKitResults;
            }

            // UseAuthentication is false while UserName is empty, so a password is never sent on
            // its own.
            if (SmrSetting.Proxy.UseAuthentication)
            {
                SmrConfiguration.ProxyAuthorizationPassword = SmrSetting.Proxy.Password;
                SmrConfiguration.ProxyAuthorizationUsername = SmrSetting.Proxy.UserName;
            }

            // For example, Address "proxy" with Port 8080 gives "proxy:8080", and Port 0 gives
            // "proxy". Auto-config and auto-detect apply only to the other proxy types.
            if (SmrSetting.Proxy.Type == SmrProxySettings.ProxyType.Explicit)
            {
                StringBuilder builder = new StringBuilder(SmrSetting.Proxy.Address);
                if (SmrSetting.Proxy.Port != 0)
                {
                    builder.Append(":" + SmrSetting.Proxy.Port);
                }
                SmrConfiguration.ProxyServer = builder.ToString();
            }
            else
            {
                if (SmrSetting.Proxy.UseAutoconfigUrl)
                {
                    SmrConfiguration.ProxyAutoConfigureURL = SmrSetting.Proxy.AutoconfigUrl;
                }

                if (SmrSetting.Proxy.Type == SmrProxySettings.ProxyType.AutoDetect)
                {
                    SmrConfiguration.ProxyAutoDetect = true;
                }
            }

            // Keeps the built scanner in Smr and reports whether it needs a reboot first.
            return (Smr = new Framework.Win.SMR.Smr(SmrConfiguration)).RebootRequired;
        }
        
        /// <summary>
        /// Skips the query when SMR is unsupported, returning false, or when no network is found,
        /// returning IsRepDbAvailable unchanged. Otherwise it queries this tool's own file. It sets
        /// the flag true only if results arrive and a result for that file's SHA-256 hash comes
        /// back, with each wait capped at 60000 ms.
        /// </summary>
        public bool UpdateIsRepDbAvailable()
        {
            if (!IsSMRSupported())
                return false;

            var netChk = new IsNetv4Connected();
            var netConnected = netChk.Status;

            if (netConnected)
            {
                var query = new SmrReputationQuery();
                
                query.BeginQuery("<REPUTATION_QUERY_KEY>",
                                 Alvovio.Help.Settings.ApplicationSettings.Get("ReputationServer", "rep-service.example"),
                                 "Support Tool",
                                 SmrSetting.Proxy.GetProxyConfig());

                var smrInfo = GetSymHelpSmrFileInfo();
                query.AddToQuery(smrInfo);
                query.SubmitQuery();

                try
                {
                    query.WaitForResults(1000 * 60);

                    try
                    {
                        // Any exception from decoding the hash or fetching its result marks the
                        // database unavailable.
                        var hash = SmrLpRep.HexStrToData(smrInfo.SHA256Hash);
                        query.GetResult(hash, 1000 * 60);
                        IsRepDbAvailable = true;
                    }
                    catch (Exception)
                    {
                        IsRepDbAvailable = false;
                    }
                  
                }
                catch (Exception)
                {
                    IsRepDbAvailable = false;
                }

                
            }

            return IsRepDbAvailable;
        }
        

    }

    /// <summary>
    /// The message is built by Format from the given text, a code or type name, and the inner
    /// exception's message.
    /// </summary>
    public class SmrScanException : Exception
    {
        public SmrScanException(string message, Exception inner_ex) : base(Format(message, inner_ex), inner_ex) { }

        
        /// <summary>
        /// A Win32Exception contributes its translated NativeErrorCode. Any other exception
        /// contributes its type name, such as "IOException".
        /// </summary>
        private static string Format(string ltid, Exception ex)
        {
            var nativeEx = ex as Win32Exception;
            if (nativeEx != null)
            {
                return LtString.Format("SmrException_LT", ltid, Translate(nativeEx.NativeErrorCode), ex.Message);
            }

            return LtString.Format("SmrException_LT", ltid, ex.GetType().Name, ex.Message);
        }

        /// <summary>
        /// Defined SmrStatusCode values print by name, and others print as lowercase hex of the
        /// int's bits. For example, 255 gives "ff" and -1 gives "ffffffff".
        /// </summary>
        private static string Translate(int hresult)
        {
            SmrStatusCode code = (SmrStatusCode)hresult;
            if (Enum.IsDefined(typeof(SmrStatusCode), code))
            {
                return code.ToString();
            }
            else
            {
                return hresult.ToString("x");
            }
        }
    }
    
    /// <summary>
    /// The handle is not serialized, so a deserialized instance holds IntPtr.Zero and its Dispose
    /// does nothing.
    /// </summary>
    [Serializable]
    public class SmrUserToken : IDisposable
    {
        public string Username { get; set; }
        public string SID { get; set; }
        [XmlIgnore]
        public IntPtr Token { get; set; }

        public SmrUserToken()
        {
            Token = IntPtr.Zero;
        }
        
        public SmrUserToken(string username, string sid, IntPtr token)
        {
            Username = username;
            SID = sid;
            Token = token;
        }

        /// <summary>
        /// Zeroing Token after closing it makes later calls, including the finalizer's, skip
        /// CloseHandle.
        /// </summary>
        public void Dispose()
        {
            if (Token != IntPtr.Zero)
            {
                Framework.WinApi.Permissions.CloseHandle(Token);
                Token = IntPtr.Zero;
            }
        }

        ~SmrUserToken()
        {
            Dispose();
        }
    }

    /// <summary>
    /// ScanAsUsers starts empty and holds the tokens that CreateSmr impersonates.
    /// </summary>
    public class SmrSetting 
    {
        public bool ScanRootKit { get; set; }
        public bool UseRootKitResults { get; set; }
        public bool ScanAllUsers { get; set; }
        public List<SmrUserToken> ScanAsUsers { get; set; }
        /// <summary>
        /// A fixed instance: it can be edited but not replaced.
        /// </summary>
        public SmrProxySettings Proxy { get { return _ProxySettings; } }
        private SmrProxySettings _ProxySettings = new SmrProxySettings();

        public SmrSetting()
        {
            ScanAsUsers = new List<SmrUserToken>();
        }
    }

    [Serializable]
    public class SmrProxySettings
    {
        public enum ProxyType
        {
            IEConfiguration = 0,
            AutoDetect = 1, 
            Explicit = 2,
            Disable = 3
        }

        private bool _UseAutoconfigUrl;
        /// <summary>
        /// Null until it is set or first read. On the first read it is inferred from whether a user
        /// name and password exist, and that value is then kept.
        /// </summary>
        private bool? _UseAuthentication;

        public ProxyType Type { get; set; }
        /// <summary>
        /// Setting this to true has no effect while AutoconfigUrl is empty.
        /// </summary>
        public bool UseAutoconfigUrl { get { return _UseAutoconfigUrl && !String.IsNullOrEmpty(AutoconfigUrl); } set { _UseAutoconfigUrl = value; } }
        public string AutoconfigUrl { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// Because the inferred value is cached, credentials entered after the first read do not
        /// enable it unless it is set explicitly. An explicit true still reads false when there is
        /// no UserName.
        /// </summary>
        public bool UseAuthentication 
        {
            get
            {
                if (_UseAuthentication == null)
                {
                    _UseAuthentication = !String.IsNullOrEmpty(UserName) && !SdSecureStringBase.IsNullOrEmpty(Password);
                }
                return _UseAuthentication.Value && !String.IsNullOrEmpty(UserName);
            }
            set
            {
                _UseAuthentication = value;
            }
        }

        /// <summary>
        /// Backed by the shared Globals.ProxyProperties.Current, so every instance sees one value.
        /// An empty string is stored as null.
        /// </summary>
        public string UserName
        {
            get
            {
                var current = Globals.ProxyProperties.Current;
                var secure = current != null ? current.UserName : null;
                return secure != null ? secure.GetStringInsecure() : null;
            }
            set { Globals.ProxyProperties.Current.UserName = string.IsNullOrEmpty(value) ? null : new SdSecureString(value); }
        }

        /// <summary>
        /// Also shared through Globals.ProxyProperties.Current. A stored password that is not an
        /// SdSecureString reads as null.
        /// </summary>
        [XmlIgnore]
        public SdSecureString Password { get { return Globals.ProxyProperties.Current.Password as SdSecureString; } set { Globals.ProxyProperties.Current.Password = value; } }

        /// <summary>
        /// Mirrors CreateSmr's proxy choice as an SmrProxyConfiguration. IEConfiguration and
        /// Disable set nothing beyond an optional auto-config URL.
        /// </summary>
        public SmrProxyConfiguration GetProxyConfig()
        {
            var config = new SmrProxyConfiguration();
            if (Type == ProxyType.Explicit)
            {
                StringBuilder builder = new StringBuilder(Address);
                if (Port != 0)
                {
                    builder.Append(":" + Port);
                }

                config.SetProxyInformation(Framework.Win.SMR.ProxyType.Explicit, builder.ToString(), null);
            }
            else
            {
                if (UseAutoconfigUrl)
                {
                    config.SetProxyAutoConfig(true, AutoconfigUrl);
                }

                if (Type == ProxyType.AutoDetect)
                {
                    config.SetProxyInformation(Framework.Win.SMR.ProxyType.AutoDetect, null, null);
                }
            }

            if (UseAuthentication)
            {
                config.SetProxyCredentials(UserName, Password);
            }

            return config;
        }
    }
}
