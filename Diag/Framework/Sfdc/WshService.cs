/*
 * Shared request path for the services above. Each subclass serializes its arguments and calls
 * TryRequest, which sends business unit, class name, method name and JSON to the remote Request
 * operation and classifies the reply as Ok, Error or InvalidSessionId. TryRequest<T> then
 * deserializes Result into the caller's field. The method name, status, error text and timing of
 * the last call stay on the instance, so Ping describes whichever call ran last on that instance.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Web.Services.Protocols;
using Microsoft.Win32;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Sfdc.Test;
using Alvovio.Help;
using Alvovio.Help.Pings;

namespace Alvovio.Diag.Framework.Sfdc
{
    public abstract class WshService
    {
        /// <summary>
        /// InvalidSessionId is set just before TryRequest throws SecurityException, so callers only
        /// see it by reading Status afterwards.
        /// </summary>
        public enum StatusType
        {
            Ok,
            Error,
            InvalidSessionId
        }

        private string _MethodName;
        private string _ErrorMessage;
        private string _ReferenceId;
        private Stopwatch _Stopwatch;
        private const string PublicUrl = "https://partners.saas.alvovio.com/services/Soap/class/WSH";

        public string Url => SfdcSession.Servers.SfdcWebService;
        public string Result { get; private set; }
        public StatusType Status { get; private set; }
        public bool UseLogService { get; set; }
        protected readonly WshServiceRequest WshServiceRequest;
        protected string Log { get; set; }
        protected string ReferenceId
        {
            get { return _ReferenceId; }
            // Keeps at most 100 characters, so a 150-character id is cut to its first 100.
            set { _ReferenceId = value.Length < 100 ? value : value.Substring(0, 100); }
        }

        /// <summary>
        /// Sent as className in every request, so renaming a subclass changes the remote class it
        /// calls unless the subclass overrides this, as LogService does.
        /// </summary>
        protected virtual string ClassName => GetType().Name;

        WshService()
        {
        }

        protected WshService(WshServiceRequest wshServiceRequest) : this()
        {
            this.WshServiceRequest = wshServiceRequest;
        }

        /// <summary>
        /// Performs one call and classifies it. Returns true for a reply that looks like JSON or
        /// starts with "Success", and false for an empty reply or another SOAP header fault. Throws
        /// on an invalid session or any other exception.
        /// </summary>
        protected bool TryRequest(string methodName, string jsonArgs, bool nonprod_report_exception = true)
        {
            _MethodName = methodName;
            using (var service = new WSHServiceTLS12())
            {
                service.Url = Url;
                service.SessionHeaderValue = WshServiceRequest.SessionHeader;
                _Stopwatch = Stopwatch.StartNew();
                try
                {
                    Result = service.Request(WshServiceRequest.BusinessUnit, ClassName, methodName, jsonArgs).ToJson();
                    _Stopwatch.Stop();
                    if (string.IsNullOrEmpty(Result))
                    {
                        Status = StatusType.Error;
                        _ErrorMessage = "API returned an empty result";
                        return false;
                    }
                    // Only the reply prefix is checked: "[ {", "{" or a quoted "Success" count as
                    // Ok, and anything else is kept as the error message.
                    var result = Result.StartsWith("[ {") || Result.StartsWith("{") || Result.StartsWith("\"Success");
                    Status = result ? StatusType.Ok : StatusType.Error;
                    if (Status != StatusType.Ok)
                    {
                        _ErrorMessage = Result;
                    }
                    return result;
                }
                catch (SoapHeaderException ex)
                {
                    _Stopwatch.Stop();
                    // An empty case search is turned into success with an empty JSON array, so a
                    // list result deserializes to an empty list. _ErrorMessage still holds the
                    // text for Ping.
                    if (ex.Message.StartsWith("SOAPException: No cases found for this SymAccountUID."))
                    {
                        Result = "[ ]";
                        Status = StatusType.Ok;
                        _ErrorMessage = "SOAPException: No cases found for this SymAccountUID.";
                        return true;
                    }
                    if (!ex.Message.StartsWith("INVALID_SESSION_ID:"))
                    {
                        Status = StatusType.Error;
                        Result = ex.Message;
                        _ErrorMessage = Result;
                        if (!ex.Message.StartsWith("SendEmail failed.")) ex.ReportToAlvovio($"SFDC.{ClassName}.{methodName}");
                        return false;
                    }
                    Status = StatusType.InvalidSessionId;
                    throw new SecurityException("Invalid or expired token");
                }
                catch (Exception ex)
                {
                    // Other failures are rethrown after the message is recorded, and Status and
                    // Result keep their values from the previous call.
                    _Stopwatch.Stop();
                    _ErrorMessage = ex.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// Deserializes Result into T only on success; on failure result is default, e.g. null for
        /// a list. JsonConvert throws if Result does not fit T.
        /// </summary>
        protected bool TryRequest<T>(string methodName, string jsonArgs, out T result, bool nonprod_report_exception = true)
        {
            result = default(T);
            if (!TryRequest(methodName, jsonArgs, nonprod_report_exception)) return false;
            result = JsonConvert.DeserializeObject<T>(Result);
            return true;
        }

        public void Ping(int records)
        {
            Ping(records, string.Empty);
        }

        public void Ping(int records, string exceptionMesg)
        {
            // An explicit message wins, and an empty or null one falls back to the last request's
            // error text.
            var exception = string.IsNullOrEmpty(exceptionMesg) ? _ErrorMessage : exceptionMesg;
            // A filtered message suppresses both the report and the log entry.
            if (!WshException.IsSent(exception)) return;
            new JsonPing<Diag.Reporting.SfdcApiResult>(new Diag.Reporting.SfdcApiResult
            {
                ApiResult = Status.ToString(),
                Name = _MethodName ?? "Unknown Method",
                Service = ClassName ?? "Unknown ClassName",
                Secs = _Stopwatch == null ? 0 : _Stopwatch.Elapsed.Seconds,
                Exception = exception,
                Records = records,
            }).Send();
            if (!UseLogService) return;
            new LogService(WshServiceRequest).Create(_MethodName, exception ?? "", ReferenceId,
                LogService.LogType.error);
        }
    }

    /// <summary>
    /// Defers a Ping until Send is called, carrying the record count and an optional message.
    /// Without a message, Ping uses the service's last error text.
    /// </summary>
    public class SfdcApiResultPing
    {
        private readonly WshService _wshService;
        private readonly int _records;
        private readonly string _exception;

        public SfdcApiResultPing(WshService wshService, int records)
        {
            _wshService = wshService;
            _records = records;
        }

        public SfdcApiResultPing(WshService wshService, int records, string exception) : this(wshService, records)
        {
            _exception = exception;
        }

        public void Send()
        {
            _wshService.Ping(_records, _exception);
        }
    }

    public class WshServiceRequest
    {
        private readonly Diag.Framework.WinApi.SdSecureString _Token;

        public string BusinessUnit => "SYMHELP";
        public SessionHeader SessionHeader => new SessionHeader { sessionId = _Token.GetStringInsecure() };

        public WshServiceRequest(Diag.Framework.WinApi.SdSecureString token)
        {
            if (SdSecureStringBase.IsNullOrEmpty(token))
                throw new FormatException("Token can not be null or empty");
            _Token = token;
        }
    }
}
