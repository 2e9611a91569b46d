/*
 * Describes a view that shows a flow document identified either by row id or by name. XmlObject
 * returns a new FlowDocSerialize copy of RowId and Name on each read, so the next snapshot
 * reflects any later change to the view.
 */
using System.Xml.Serialization;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public class FlowDocSerialize
    {
        public long RowId { get; set; }
        public string Name { get; set; }
        public FlowDocSerialize()
        {

        }

        public FlowDocSerialize(FlowDocView flowDocView)
        {
            RowId = flowDocView.RowId;
            Name = flowDocView.Name;
        }

    }

    public class FlowDocView : SdvView
    {
        public override string DisplayedBy { get { return "SdvData.FlowDoc"; } }
        public override object XmlObject { get { return new FlowDocSerialize(this); } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }
        public long RowId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Private constructor shared by the two public overloads below. It sets both identifiers
        /// to empty defaults, and each overload then fills in only one of them, leaving RowId at 0
        /// or Name empty.
        /// </summary>
        FlowDocView(ObjectName source, string path)
            : base(source, path)
        {
            RowId = 0;
            Name = string.Empty;
        }

        public FlowDocView(ObjectName source, string path, long rowId)
            : this(source, path)
        {
            RowId = rowId;
        }

        public FlowDocView(ObjectName source, string path, string name)
            : this(source, path)
        {
            Name = name;
        }

        /// <summary>
        /// Sets the same empty defaults as the private constructor but calls the parameterless base
        /// constructor, so no source or path is given.
        /// </summary>
        public FlowDocView()
        {
            RowId = 0;
            Name = string.Empty;
        }
    }
}
