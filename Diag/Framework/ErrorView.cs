/*
 * Wraps a plain error message as a storable view: ErrorView keeps the text in an ErrorSerialize
 * object, hands that object out for serialization, and names its assembly and the key of the
 * viewer that shows it.
 */
using Alvovio.Diag;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public class ErrorSerialize
    {
        public string Message { get; set; }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to rebuild the object.
        /// </summary>
        public ErrorSerialize()
        {
        }

        public ErrorSerialize(string message)
        {
            Message = message;
        }
    }

    public class ErrorView : SdvView
    {
        public override string DisplayedBy
        {
            get { return "SdvData.ViewError"; }
        }

        public ErrorSerialize Message { get; set; }

        public override object XmlObject
        {
            get { return Message; }
        }

        public override string XmlAssembly
        {
            get { return "DorbeTo.dll"; }
        }

        public ErrorView(string message, ObjectName source, string path)
            : base(source, path)
        {
            Message = new ErrorSerialize(message);
        }
    }
}
