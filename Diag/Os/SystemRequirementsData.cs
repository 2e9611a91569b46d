/*
 * Gathers three kinds of system facts into the report database: remote desktop settings and
 * processor models through WMI queries, and the displays through Windows Forms. Each type's static
 * Collect builds instances from its source and stores each one with Write. The list lookups read
 * the stored rows back through LookupList. No type shares state with another, so the Collect
 * methods can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Remote desktop settings of the system (WMI Win32_TerminalServiceSetting), stored as one
    /// variable.
    /// </summary>
    [Serializable]
    public class TerminalServices : DbVarClass<TerminalServices>
    {
        /// <summary>
        /// As WMI's TerminalServerMode: 0 remote administration, 1 application server.
        /// </summary>
        public enum ModeType { RemoteDesktop = 0, AppServer = 1 }

        protected override string Dll { get { return "Os.dll"; } }

        public bool IsLoginEnabled { get; set; }
        public ModeType Mode { get; set; }

        public static void Collect(Db db)
        {
            using (var searcher = new ManagementObjectSearcher(@"\\.\ROOT\cimv2\TerminalServices", "SELECT * FROM Win32_TerminalServiceSetting"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    new TerminalServices
                    {
                        // Convert.ToInt32 gives 0 for a null property, so a missing
                        // AllowTSConnections reads as login disabled and a missing mode reads as
                        // RemoteDesktop.
                        IsLoginEnabled = Convert.ToInt32(mo["AllowTSConnections"]) == 1,
                        Mode = (ModeType)Convert.ToInt32(mo["TerminalServerMode"]),
                    }.Write(db);
                    // Only the first setting object returned is stored; when the query yields
                    // none, nothing is written.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// One processor model of the system: how many logical processors it gives and its clock.
    /// </summary>
    [Serializable]
    public class CpuModelInfo : DbVarClass<CpuModelInfo>
    {
        protected override string Dll { get { return "Os.dll"; } }

        public string Name { get; set; }
        public int Count { get; set; }
        public int MHz { get; set; }

        public static List<CpuModelInfo> LookupAll(Db db)
        {
            return LookupList(db, App.Current.ExecutionDir);
        }

        /// <summary>
        /// One row per model (WMI Win32_Processor, grouped by name).
        /// </summary>
        public static void Collect(Db db)
        {
            // Models are gathered in memory and written only after the query is fully enumerated,
            // so a failure while querying stores none of them.
            var models = new List<CpuModelInfo>();
            using (var searcher = new ManagementObjectSearcher(@"\\.\ROOT\cimv2", "SELECT Name, MaxClockSpeed, NumberOfLogicalProcessors FROM Win32_Processor"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    // A null name becomes empty and padding is trimmed, so names that differ only
                    // in surrounding spaces fall into one model.
                    string name = ((string)mo["Name"] ?? string.Empty).Trim();
                    var model = models.FirstOrDefault(m => m.Name == name);
                    if (model == null)
                    {
                        // The clock speed comes from the first processor of a model; later
                        // processors with the same name add only to Count.
                        model = new CpuModelInfo { Name = name, MHz = Convert.ToInt32(mo["MaxClockSpeed"]) };
                        models.Add(model);
                    }
                    // Logical processors are summed per model, with 1 when the property is null.
                    // For example, two processors with the same name and 8 logical processors each
                    // give one row with Count 16.
                    model.Count += Convert.ToInt32(mo["NumberOfLogicalProcessors"] ?? 1);
                }
            }
            models.ForEach(m => m.Write(db));
        }
    }

    /// <summary>
    /// One display of the system: its bounds and colour depth.
    /// </summary>
    [Serializable]
    public class DisplayInfo : DbVarClass<DisplayInfo>
    {
        protected override string Dll { get { return "Os.dll"; } }

        public Rectangle Bounds { get; set; }
        public int BitsPerPixel { get; set; }

        public static IEnumerable<DisplayInfo> LookupAll(Db db)
        {
            return LookupList(db, App.Current.ExecutionDir);
        }

        public static void Collect(Db db)
        {
            // One row per screen, in the order Screen.AllScreens gives them.
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                new DisplayInfo { Bounds = new Rectangle(screen.Bounds), BitsPerPixel = screen.BitsPerPixel }.Write(db);
        }
    }
}
