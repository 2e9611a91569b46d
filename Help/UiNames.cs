/*
 * Holds display names and localization keys for the collector and viewer, plus the product name
 * with the executing assembly's version appended.
 */
using System;
using System.Reflection;

namespace Alvovio.Help
{
	public static class UiNames
	{
		public const string BrileRo = "Alvovio Diagnostic Tool";
		public const string BrileRoViewer = "Alvovio Diagnostic Tool Viewer";
        public static string AppNameWithVersion { get { return string.Format("{0} {1}", BrileRo, Assembly.GetExecutingAssembly().GetName().Version); } }

        public const string CollectorName = "Alvovio Diagnostic Tool";
        public const string CollectorNameLT = "CollectorName_LT";
        public const string ViewerName = "Alvovio Diagnostic Tool Viewer";
        public const string ViewerNameLT = "ViewerName_LT";

        /// <summary>
        /// ThisApp is a mutable static, not a constant, so it can be changed at run time.
        /// </summary>
        public static string ThisApp = "Alvovio Diagnostic Tool";
    }
}
