/*
 * Reads manifest resources of a given assembly as a stream, a string or an XML document. A short
 * file name is joined to a resource path with a dot to form the full resource name. The string and
 * XML readers return an empty string or null when the resource is missing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Alvovio.Diag.Framework
{
    public class SdResource 
    {
        public static Stream GetStream(Assembly assembly, string resourcePath, string fileName)
        {
            return GetStream(assembly, GetResourcePath(resourcePath, fileName));
        }

        public static Stream GetStream(Assembly assembly, string resource)
        {
            return assembly.GetManifestResourceStream(resource);
        }

        public static string GetString(Assembly assembly, string resourcePath, string fileName)
        {
            return GetString(assembly, GetResourcePath(resourcePath, fileName));
        }

        public static string GetString(Assembly assembly, string resource)
        {
            // When no such resource exists the stream is null. The StreamReader constructor then
            // throws, the catch absorbs it, and the method returns an empty string.
            using (Stream s = GetStream(assembly, resource))
            {
                try
                {
                    using (StreamReader r = new StreamReader(s))
                    {
                        return r.ReadToEnd();
                    }
                }
                catch (Exception) { }
            }

            return string.Empty;
        }

        public static XmlDocument GetXmlDocument(Assembly assembly, string resourcePath, string fileName)
        {
            XmlDocument doc = null;
            
            Stream stream = GetStream(assembly, resourcePath, fileName);
            if (stream != null)
            {
                try
                {
                    doc = new XmlDocument();
                    // With no resolver, external DTDs and entities named in the document are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.Load(stream);
                }
                catch
                {
                }
            }

            // A document that fails to load still comes back as a non-null XmlDocument object;
            // null means only that the resource was not found.
            return doc;
        }

        /// <summary>
        /// More than one dot marks an already full name. For example, "a.b.xml" is returned
        /// unchanged, while "data.xml" with path "Res" becomes "Res.data.xml".
        /// </summary>
        public static string GetResourcePath(string resourcePath, string fileName)
        {
            // if there exist more than one dots in the name,
            // assume its fully qualified name
            //
            int nDots = 0;
            foreach (Char ch in fileName)
            {
                if (ch == '.')
                {
                    if (++nDots > 1)
                    {
                        return fileName;
                    }
                }
            }

            return resourcePath + "." + fileName;
        }

        public static string[] GetResourceNames(Assembly assembly)
        {
            return assembly.GetManifestResourceNames();
        }
    }
}
