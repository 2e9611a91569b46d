/*
 * Probes three configured endpoints, a cloud connect URL and main and alternate license activation
 * URLs, and reduces each outcome to a translation key string rather than returning the response
 * body. Each URL is read from application settings, with a built-in default when the setting is
 * absent. GetHostResponse sends one request with a 30 second timeout and maps the outcome to a key
 * ending in _LT: success, a non-OK status, each common WebException status, or any other
 * exception.
 */
using System;
using System.Net;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Cloud Connect Test class.
    /// </summary>
    class CloudConnect
    {
        #region Constants/Fields
        /// <summary>
        /// Static readonly, so each setting is read once when the class is first used; a later
        /// change to a setting takes effect only in a new process.
        /// </summary>
        static readonly string CCT_Url = Alvovio.Help.Settings.ApplicationSettings.Get("CloudConnectUrl", @"https://cloudconnect.example");
        static readonly string LIC_ACT_Main_Url = Alvovio.Help.Settings.ApplicationSettings.Get("LicenseActivationMainUrl", @"https://license-main.example/activate");
        static readonly string LIC_ACT_Alt_Url = Alvovio.Help.Settings.ApplicationSettings.Get("LicenseActivationAltUrl", @"https://license-alt.example/activate");

        // Default value
        const int Timeout = 30000; //30secs

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the cct server response.
        /// </summary>
        /// <returns></returns>
        public string GetCCTResponse()
        {
            return GetHostResponse(CCT_Url);
        }

        /// <summary>
        /// Main license server response.
        /// </summary>
        /// <returns></returns>
        public string GetLicenseServerMainUrlResponse()
        {
            return GetHostResponse(LIC_ACT_Main_Url);
        }

        /// <summary>
        /// Alt license server response.
        /// </summary>
        /// <returns></returns>
        public string GetLicenseServerAltUrlResponse()
        {
            return GetHostResponse(LIC_ACT_Alt_Url);
        }  
        #endregion

        #region Private Methods
        /// <summary>
        /// Get host response.
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>Response.</returns>
        private string GetHostResponse(string url)
        {
            WebRequest request = WebRequest.Create(url);
            // The timeout is in milliseconds and bounds the wait in GetResponse.
            request.Timeout = CloudConnect.Timeout;

            string webResponse;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only 200 counts as success; any other status that returns without throwing,
                    // such as 204, gives the fail key.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        webResponse = "LA_Success_LT";
                    }
                    else
                    {
                        webResponse = "LA_Fail_LT";
                    }
                }
            }

            catch (WebException webex)
            {
                LoggingHelper.LogNATEntry(webex.Message, SdCmdLogTbl.EntryType.Error);
                // Null when no HTTP response arrived, as with a connect failure or a timeout.
                HttpWebResponse httpResponse = webex.Response as HttpWebResponse;

                switch (webex.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                        webResponse = "ConnectFailure_LT";
                        break;
                    case WebExceptionStatus.ConnectionClosed:
                        webResponse = "ConnectionClosed_LT";
                        break;
                    case WebExceptionStatus.Pending:
                        webResponse = "LA_Pending_LT";
                        break;
                    // HTTP error statuses such as 404 or 500 surface as ProtocolError, so they get
                    // this key and not the formatted text in the default branch.
                    case WebExceptionStatus.ProtocolError:
                        webResponse = "ProtocolError_LT";
                        break;
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        webResponse = "ProxyNameResolutionFailure_LT";
                        break;
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        webResponse = "RequestProhibitedByProxy_LT";
                        break;
                    case WebExceptionStatus.SecureChannelFailure:
                        webResponse = "SecureChannelFailure_LT";
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        webResponse = "ServerProtocolViolation_LT";
                        break;
                    case WebExceptionStatus.Success:
                        webResponse = "SuccessMsg_LT";
                        break;
                    case WebExceptionStatus.Timeout:
                        webResponse = "Timeout_LT";
                        break;
                    case WebExceptionStatus.TrustFailure:
                        webResponse = "TrustFailure_LT";
                        break;
                    case WebExceptionStatus.UnknownError:
                        webResponse = "UnknownError_LT";
                        break;
                    default:
                        // Reached for statuses not listed above; when an HTTP response still came
                        // back, its numeric code and description are formatted in, for example 503
                        // with its reason phrase, and otherwise the generic fail key is used.
                        if (httpResponse != null)
                            webResponse = LtString.Format("ErrorDescription_LT", (int)httpResponse.StatusCode, httpResponse.StatusDescription);
                        else
                            webResponse = "LA_Fail_LT";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception that is not a WebException also gives the fail key and is logged.
                webResponse = "LA_Fail_LT";
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }

            return webResponse;
        }   
        #endregion
    }
}
