/*
 * Applies an XSLT stylesheet to an XML string and keeps the result as text, readable as a string,
 * bytes or a stream. The stylesheet is compiled on the first Transform and reused until Xsl is set
 * again. Transform must run before the Get methods, and each run replaces the previous output. The
 * byte encoding follows the input: UTF-16 when the XML begins with a byte-order mark character,
 * UTF-8 otherwise.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Alvovio.Diag.Framework
{
    public class XslTransform
    {
        public string Xsl
        {
            get { return _xsl; }
            // Setting the stylesheet drops the compiled transform, so the next Transform compiles
            // again.
            set { _Transform = null; _xsl = value; }
        }

        public string Xml { get; set; }
        public Encoding Encoding { get; private set; }

        public XslTransform(string xsl, string xml = null) { this.Xsl = xsl; this.Xml = xml; }

        public XslTransform Transform()
        {
            if (Xml == null) throw new InvalidOperationException("Must provide XML to transform");
            XmlDocument xmldoc = null;
            // A leading byte-order mark selects UTF-16 loading and UTF-16 output bytes; otherwise
            // the text is loaded by its declared encoding and UTF-8 is used for output.
            if (Xml[0] == (char)0xFEFF)
            {
                // Loads from UTF-16 bytes without looking at the declaration.
                xmldoc = XmlDoc.CreateXmlDocument(Xml, true);
                Encoding = Encoding.Unicode;
            }
            else
            {
                xmldoc = XmlDoc.CreateXmlDocument(Xml);
                Encoding = Encoding.UTF8;
            }
            if (_Transform == null)
            {
                var reader = XmlReader.Create(new StringReader(Xsl));
                _Transform = new XslCompiledTransform();
                // XsltSettings(true, true) enables the document() function and embedded script.
                // XmlUrlResolver lets the stylesheet resolve imported and included URIs.
                _Transform.Load(reader, new XsltSettings(true, true), new XmlUrlResolver());
            }
            // Clearing the builder makes each run start from empty output.
            _OutStream.Length = 0;
            // The writer uses the stylesheet's own output settings. Disposing it flushes all text
            // into _OutStream before returning.
            using (var xmlWriter = XmlWriter.Create(_OutStream, _Transform.OutputSettings))
            {
                _Transform.Transform(xmldoc, xmlWriter);
            }
            // Returns itself, so calls chain, as in new XslTransform(xsl,
            // xml).Transform().GetAsString().
            return this;
        }

        public byte[] GetAsBytes()
        {
            // Encodes the stored text again: Unicode gives two bytes per character for most text,
            // and UTF-8 is used otherwise.
            if (Encoding == Encoding.Unicode) return Encoding.Unicode.GetBytes(_OutStream.ToString());
            return System.Text.Encoding.UTF8.GetBytes(_OutStream.ToString());
        }
        public MemoryStream GetAsMemoryStream() { return new MemoryStream(GetAsBytes()); }
        public string GetAsString() { return _OutStream.ToString(); }

        private string _xsl;
        private XslCompiledTransform _Transform;
        private StringBuilder _OutStream = new StringBuilder();
    }
}
