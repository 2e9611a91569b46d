/*
 * Plain view whose displaying component is chosen by the caller. It carries no serialized data, so
 * it returns an empty assembly name and a null object.
 */
using System.Xml.Serialization;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Framework
{
    public class ScView : SdvView
    {
        private string _DisplayedBy;
        public override string DisplayedBy { get { return _DisplayedBy; } }
        public override string XmlAssembly { get { return string.Empty; } }
        public override object XmlObject {get { return null; }}

        public ScView(string displayedBy, ObjectName source, string path)
            : base(source, path)
        {
            _DisplayedBy = displayedBy;
        }
    }
}
