/*
 * Registers a flow document view that points at a file. FlowDocFileView carries the file name, and
 * reading XmlObject gives a new FlowDocFileSerialize snapshot that holds only that name, for the
 * viewer named by DisplayedBy.
 */
using System.Xml.Serialization;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public class FlowDocFileSerialize
    {
        public string FileName { get; set; }
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild the snapshot.
        /// </summary>
        public FlowDocFileSerialize()
        {

        }

        public FlowDocFileSerialize(FlowDocFileView flowDocFileView)
        {
            FileName = flowDocFileView.FileName;
        }

    }

    public class FlowDocFileView : SdvView
    {
        public override string DisplayedBy { get { return "SdvData.FlowDoc"; } }
        public override object XmlObject { get { return new FlowDocFileSerialize(this); } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }

        public string FileName { get; set; }

        public FlowDocFileView()
        {
        }
    }
}
