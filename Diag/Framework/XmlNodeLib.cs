/*
 * Two small XML helpers. One reads a node's text; the other reads an attribute from the first node
 * an XPath expression selects in an XML string.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Alvovio.Diag.Framework
{
    public class XmlNodeLib
    {
        public static String XmlNodeValue(XmlNode node)
        {
            String val = node.Value;
            // Elements have a null Value, so their concatenated descendant text is used instead;
            // other node kinds return Value.
            if (node.NodeType == XmlNodeType.Element) val = node.InnerText;
            return val;
        }

        public static String GetAttribute(String xml, String elementPath, String attributeName)
        {
            System.IO.StringReader reader = new System.IO.StringReader(xml);
            XPathDocument document = new XPathDocument(reader);
            XPathNavigator navigator = document.CreateNavigator();
            XPathNodeIterator iterator = navigator.Select(elementPath);
            iterator.MoveNext();
            // Only the first selected node is read. XPathNavigator.GetAttribute gives an empty
            // string when the attribute is absent.
            return iterator.Current.GetAttribute(attributeName, String.Empty);
        }
    }
}
