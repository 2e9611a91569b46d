/*
 * Writes a log entry through the remote Logs class, sending business unit, context, text,
 * reference id and type in a one-element array. The reply is only checked for success, not parsed.
 */
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class LogService : WshService
    {
        public enum LogType
        {
            error
        }

        /// <summary>
        /// Overrides the default class name, which would otherwise be LogService.
        /// </summary>
        protected override string ClassName => "Logs";

        public LogService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool Create(string context, string log, string referenceId, LogType logType)
        {
            var args = new[]{
                new
                {
                    businessUnit = WshServiceRequest.BusinessUnit,
                    context,
                    log,
                    referenceId,
                    logType = logType.ToString()
                }
            };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("create", jsonArgs);
        }
    }
}
