using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The agent session's link to its support case: the remote-support session is validated with
    /// the case service, which answers with the case (SessionValidationResponse.ID); the case
    /// number is kept for the run.
    /// </summary>
    internal class SFDC
    {
        private static readonly string SessionValidationUrl = Alvovio.Help.Settings.ApplicationSettings.Get("SessionValidationUrl", "https://support.example/services/session/validate");
        private static string _caseNumber;

        public static event EventHandler<SFDCProgressEventArgs> ConnectionStatusChanged;
        public event EventHandler<SFDCProgressEventArgs> ProgressStatusUpdated;

        public static string getCaseNumber()
        {
            return _caseNumber;
        }

        /// <summary>
        /// True once a session has been validated for the case.
        /// </summary>
        public static bool isAuthCodeSet()
        {
            return !string.IsNullOrEmpty(_caseNumber);
        }

        /// <summary>
        /// Validates the remote session of the technician; false (and eError) when the service
        /// cannot be reached or knows no case for it.
        /// </summary>
        public bool AuthenticateSession(string sessionId, string technicianId)
        {
            try
            {
                string url = string.Format("{0}?sessionId={1}&technicianId={2}", SessionValidationUrl,
                    Uri.EscapeDataString(sessionId), Uri.EscapeDataString(technicianId));
                var request = WebRequest.Create(url);
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var validation = JsonConvert.DeserializeObject<SessionValidationResponse>(reader.ReadToEnd());
                    if (validation != null && !string.IsNullOrEmpty(validation.ID))
                    {
                        _caseNumber = validation.ID;
                        ProgressStatusUpdated?.Invoke(this, new SFDCProgressEventArgs(SFDCProgressEventArgs.Progress.eConnected));
                        ConnectionStatusChanged?.Invoke(this, new SFDCProgressEventArgs(SFDCProgressEventArgs.Progress.eComplete));
                        return true;
                    }
                }
                ProgressStatusUpdated?.Invoke(this, new SFDCProgressEventArgs(SFDCProgressEventArgs.Progress.eError));
            }
            catch (Exception e)
            {
                LoggingHelper.LogNATEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                ProgressStatusUpdated?.Invoke(this, new SFDCProgressEventArgs(SFDCProgressEventArgs.Progress.eError, e.Message));
            }
            return false;
        }
    }

    public class AuthenticateSessionProgressEventArgs : EventArgs
    {
        public enum Progress
        {
            eConnecting,
            eConnected,
            eError,
            eComplete,
            eFailed,
            eFailedWithNavigationToPortal,
            eException
        }

        public AuthenticateSessionProgressEventArgs(Progress status, LtString message)
        {
            _Status = status;
            Message = message;
        }

        public Progress _Status { get; private set; }
        public LtString Message { get; private set; }
    }
}
