/*
 * SOAP headers for calls to the WSH service, each serialized as a root element in the service's
 * namespace. Also holds the debug-log category and level enums, and the event data of a finished
 * asynchronous request.
 */
namespace Alvovio.Diag.Framework.Sfdc.Test {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;

    // The remaining SOAP header and event types that WSHService names.

    [XmlType(AnonymousType=true, Namespace="http://soap.sforce.com/schemas/class/WSH")]
    [XmlRoot(Namespace="http://soap.sforce.com/schemas/class/WSH", IsNullable=false)]
    public class CallOptions : SoapHeader {
        public string client { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://soap.sforce.com/schemas/class/WSH")]
    [XmlRoot(Namespace="http://soap.sforce.com/schemas/class/WSH", IsNullable=false)]
    public class DebuggingHeader : SoapHeader {
        /// <summary>
        /// Each LogInfo is written as its own categories element, with no wrapping array element.
        /// </summary>
        [XmlElement("categories")]
        public LogInfo[] categories { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://soap.sforce.com/schemas/class/WSH")]
    [XmlRoot(Namespace="http://soap.sforce.com/schemas/class/WSH", IsNullable=false)]
    public class DebuggingInfo : SoapHeader {
        public string debugLog { get; set; }
    }

    [XmlType(Namespace="http://soap.sforce.com/schemas/class/WSH")]
    public enum LogCategory {
        Db, Workflow, Validation, Callout, Apex_code, Apex_profiling, Visualforce, System, All,
    }

    [XmlType(Namespace="http://soap.sforce.com/schemas/class/WSH")]
    public enum LogCategoryLevel {
        None, Finest, Finer, Fine, Debug, Info, Warn, Error,
    }

    public delegate void RequestCompletedEventHandler(object sender, RequestCompletedEventArgs e);

    public class RequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private readonly object[] results;

        internal RequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// RaiseExceptionIfNecessary throws when the request failed or was canceled. Otherwise the
        /// result is the first entry of results, cast to string.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
