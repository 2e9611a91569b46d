/*
 * Registers log collection as a product with fixed names and one XML product file, and reports
 * that it supports debug logging.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Products
{
    public class SelsarexLogs : SelsarexProductWrite
    {
        internal string ProductName = "SELSAREX_LOGS_LT";
        internal string ProductShortName = "SelsarexLogs";
        public static SelsarexProductSettings CurrentProductSettings;

        public override string Name { get { return ProductName; } set { } }
        public override string ShortName { get { return ProductShortName; } set { } }
        public override List<string> ProductFileXml { get { return new List<string> { "SelsarexLogs.xml" }; } }
        public override bool HasDebugLogging { get { return true; } }
        public override Alvovio.Help.DebugModel CurrentDebugSettings
        {
            // Each read builds a new SelsarexLogsDebugModel and refreshes it from the system.
            get { var model = new SelsarexLogsDebugModel(); model.ReadFromSystem(); return model; }
        }
    }
}
