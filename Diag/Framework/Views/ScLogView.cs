/*
 * View that shows a log of the given type. XmlObject wraps LogType in a serializable Data struct
 * for the LogView viewer, built again on each read so it follows the current LogType.
 */
using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework.Views
{
    public class ScLogView : SdvView
    {
        public override string DisplayedBy { get { return "SdvData.LogView"; } }
        public string LogType { get; set; }

        public override object XmlObject { get { return new Data(LogType); } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }

        public ScLogView(string log_type, ObjectName source, string path)
            : base(source, path)
        {
            LogType = log_type;
        }

        [Serializable]
        public struct Data
        {
            public string LogType;
            public Data(string type)
            {
                LogType = type;
            }
        }
    }
}
