/*
 * View that hosts a user control. It records the assembly file and the full type name of the
 * control, and XmlObject copies both into a serializable Data struct for the UserControlView
 * viewer. The comment below shows how it is declared in a script.
 */
using System;
using System.IO;

namespace Alvovio.Diag.Framework.Views
{
    public class ScUserControlView : SdvView
    {
        //  <ScUserControlView Path="SdRptTbl/Scan_Report_Test_Status" UcAssembly="Trace32Exe.exe" UcTypeName="Alvovio.Diag.Ts.ReportTestStatusView.Ts" />
        public string UcAssembly { get; set; }
        public string UcTypeName { get; set; }

        public override string DisplayedBy { get { return "SdvData.UserControlView"; } }
        public override object XmlObject { get { return new Data(this); } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }

        public ScUserControlView(ObjectName source, string path, string ucAssembly, string ucTypeName)
            : base(source, path)
        {
            UcAssembly = ucAssembly;
            UcTypeName = ucTypeName;
        }

        [Serializable]
        public struct Data
        {
            public string UcAssembly;
            public string UcTypeName;

            /// <summary>
            /// Copies the two strings at the moment of the read, so the struct does not follow
            /// later changes to the view.
            /// </summary>
            public Data(ScUserControlView scUserControlView)
            {
                UcAssembly = scUserControlView.UcAssembly;
                UcTypeName = scUserControlView.UcTypeName;
            }
        }
    }
}
