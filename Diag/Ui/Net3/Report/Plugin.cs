using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.Report
{
    /// <summary>
    /// A report plugin file (*.rpt, XML): a C# condition and the views that are added to the
    /// report when the condition returns true.
    /// </summary>
    public class Plugin
    {
        public class PluginCondition
        {
            public string Code { get; set; }
        }

        public PluginCondition Condition { get; set; }
        public List<SdvView> Views { get; set; }

        public Plugin()
        {
            Condition = new PluginCondition();
            Views = new List<SdvView>();
        }

        /// <summary>
        /// Reads a plugin file; the views may be of any view class of the program that the
        /// serializer can create.
        /// </summary>
        public static Plugin Read(string file)
        {
            var viewTypes = typeof(SdvView).Assembly.GetTypes()
                .Where(t => typeof(SdvView).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic && t.GetConstructor(Type.EmptyTypes) != null)
                .ToArray();
            using (var stream = File.OpenRead(file))
                return (Plugin)new XmlSerializer(typeof(Plugin), viewTypes).Deserialize(stream);
        }
    }
}
