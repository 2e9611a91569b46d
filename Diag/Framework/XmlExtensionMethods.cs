/*
 * Returns an attribute's value, or the given default when the attribute is missing or the lookup
 * throws.
 */
using System;
using System.Xml;

namespace Alvovio.Diag.Framework
{
    public static class XmlExtensionMethods
    {
        public static string GetAttributeValue(this XmlNode node, String name, String default_value)
        {
            try { return node.Attributes[name]?.Value ?? default_value; }
            catch { return default_value; }
        }
    }
}
