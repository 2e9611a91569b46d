/*
 * Builds XmlDocument and XPathDocument objects from a string. It chooses how to feed the parser by
 * searching the first 80 characters, case-insensitively, for "utf-8" or "utf-16". On a match, the
 * string becomes bytes of that encoding in a MemoryStream, so the bytes agree with the declared
 * encoding; otherwise the string is parsed directly. Created XmlDocuments have a null XmlResolver,
 * so external references are not resolved.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.XPath;

namespace Alvovio.Diag.Framework
{
    public class XmlDoc
    {
        public static XmlDocument CreateXmlDocument(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // UTF-8 is checked first, so text that mentions both names loads as UTF-8. The match
            // can fall anywhere in the first 80 characters, not only in the declaration.
            if (IsUtf8(xml))
                xmlDoc.Load(CreateUtf8MemoryStream(xml));
            else if (IsUtf16(xml))
                xmlDoc.Load(CreateUtf16MemoryStream(xml));
            else
                xmlDoc.LoadXml(xml);
            return xmlDoc;
        }

        public static XmlDocument CreateXmlDocument(string xml, bool IsUnicode)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // The flag alone picks the bytes: true loads from UTF-16, false from UTF-8, whatever
            // the declaration says.
            if (IsUnicode == false)
                xmlDoc.Load(CreateUtf8MemoryStream(xml));
            else if (IsUnicode == true)
                xmlDoc.Load(CreateUtf16MemoryStream(xml));
            else
                xmlDoc.LoadXml(xml);
            return xmlDoc;
        }

        public static XPathDocument CreateXPathDocument(string xml)
        {
            if (IsUtf8(xml))
                return new XPathDocument(CreateUtf8MemoryStream(xml));
            else if (IsUtf16(xml))
                return new XPathDocument(CreateUtf16MemoryStream(xml));
            else
                return new XPathDocument(new StringReader(xml));
        }

        private static bool IsUtf8(string xml)
        {
            if (String.IsNullOrEmpty(xml)) return false;
            // A string shorter than 80 characters is searched in full.
            int len = xml.Length < 80 ? xml.Length : 80;
            return xml.Substring(0, len).ToLower().Contains("utf-8");
        }

        private static bool IsUtf16(string xml)
        {
            if (String.IsNullOrEmpty(xml)) return false;
            int len = xml.Length < 80 ? xml.Length : 80;
            return xml.Substring(0, len).ToLower().Contains("utf-16");
        }

        private static MemoryStream CreateUtf8MemoryStream(string xml)
        {
            // Encoding.GetBytes adds no byte-order mark, and the new stream starts at position 0,
            // ready for loading.
            var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
            ms.Flush();
            ms.Position = 0;
            return ms;
        }

        private static MemoryStream CreateUtf16MemoryStream(string xml)
        {
            // Encoding.Unicode is little-endian UTF-16. A leading U+FEFF character in the string
            // becomes the bytes FF FE.
            var ms = new MemoryStream(System.Text.Encoding.Unicode.GetBytes(xml));
            ms.Flush();
            ms.Position = 0;
            return ms;
        }
    }
}
