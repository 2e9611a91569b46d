/*
 * Sends each XML node to a non-public instance method, found on the runtime type, whose name
 * equals the node's name; a subclass handles elements by declaring such methods. The first
 * parameter's name picks the argument: "value" gets the node's text, "node" gets the node itself,
 * and a method with no parameters gets none. Nodes with no matching method are skipped.
 */
using System;
using System.Reflection;
using System.Xml;

namespace Alvovio.Diag.Framework
{
    public class ParseXmlFile
    {
        public void ParseXmlNodes(XmlNode node)
        {
            // Only direct children are visited. Deeper levels are reached only if a handler calls
            // back in.
            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
            {
                ParseXmlNode(child);
            }
        }

        public void ParseXmlNode(XmlNode node)
        {
            object[] parmList = null;
            MethodInfo method = GetType().GetMethod(node.Name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (method != null)
            {
                ParameterInfo[] parms = method.GetParameters();
                // The parameter's name, not its type, decides what is passed.
                if (parms.Length == 0)
                {
                    parmList = null;
                }
                else if (parms[0].Name.CompareTo("value") == 0)
                {
                    parmList = new object[] { NodeValue(node) };
                }
                else if (parms[0].Name.CompareTo("node") == 0)
                {
                    parmList = new object[] { node };
                }
                method.Invoke(this, parmList);
            }
        }

        public String NodeValue(XmlNode node)
        {
            return XmlNodeLib.XmlNodeValue(node);
        }
    }
}
