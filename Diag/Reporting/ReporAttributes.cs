using System;
using System.Reflection;

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// Tells the reporting code to add any columns that are found in the type of the property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReportAddColumns : Attribute
    {
    }

    /// <summary>
    /// Tells the reporting code to parse a field which is name:value to SQL fields
    /// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ReportParseForKeyValue : Attribute, IReportPropertyInfo
    {
        public PropertyInfo PropertyInfo { get; set; }
        /// <summary>
        /// Categorises the parsed key/value field; None is the default.
        /// </summary>
        public enum TelemetryFieldType
        {
            None,
            Error
        }
        public TelemetryFieldType TelemetryField { get; set; }
    }
}
