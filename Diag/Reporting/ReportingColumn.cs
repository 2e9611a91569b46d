/*
 * Property attribute with an IsNotAColumn flag and a Rename name; UiActionResource uses Rename.
 */
using System;

namespace Alvovio.Diag.Reporting
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ReportingColumn : Attribute
    {
        public bool IsNotAColumn { get; set; }
        public string Rename { get; set; }
    }
}
