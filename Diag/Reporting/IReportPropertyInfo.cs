/*
 * Carries one settable reflection PropertyInfo that describes a single property.
 */
using System.Reflection;

namespace Alvovio.Diag.Reporting
{
    public interface IReportPropertyInfo
    {
        PropertyInfo PropertyInfo { get; set; }
    }
}
