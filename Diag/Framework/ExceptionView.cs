/*
 * Turns an exception into a storable view: ExceptionView copies the exception's message, source,
 * stack trace and type name into ExceptionSerialize. These plain string properties can be
 * XML-serialized, and that copy is what the view returns for storage.
 */
using System;
using Alvovio.Diag;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public class ExceptionSerialize
    {
        public string Message { get; set; }

        public string Source { get; set; }

        public string Stacktrace { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// XmlSerializer uses this constructor to recreate the object when reading it back.
        /// </summary>
        public ExceptionSerialize()
        {
        }

        internal ExceptionSerialize(Exception ex)
        {
            Message = ex.Message;
            Source = ex.Source;
            Stacktrace = ex.StackTrace;
            // ToString on a Type gives its full name, such as System.InvalidOperationException.
            Type = ex.GetType().ToString();
        }
    }

    public class ExceptionView : SdvView
    {
        public override string DisplayedBy
        {
            get { return "SdvData.ExceptionError"; }
        }

        public ExceptionSerialize Exception { get; set; }

        public override object XmlObject
        {
            get { return Exception; }
        }

        public override string XmlAssembly
        {
            get { return "DorbeTo.dll"; }
        }

        public ExceptionView(Exception exception, ObjectName source, string path)
            : base(source, path)
        {
            Exception = new ExceptionSerialize(exception);
        }
    }
}
