/*
 * Deserializes a T with XmlSerializer from an embedded resource's text, an XML string or a file.
 * All three paths lead into one private TextReader overload. XmlLoader caches one deserialized
 * resource per loader, using double-checked locking on a volatile field, so concurrent first calls
 * deserialize only once.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public class XmlLib
    {
        public static T Deserialize<T>(Assembly assembly, string resource)
        {
            string xml = SdResource.GetString(assembly, resource);
            return DeserializeFromXml<T>(xml);
        }
        public static T DeserializeFromXml<T>(string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                return Deserialize<T>(sr);
            }
        }

        public static T Deserialize<T>(string fileName)
        {
            using (StreamReader sr = new StreamReader(fileName))
            {
                return Deserialize<T>(sr);
            }
        }

        /// <summary>
        /// A new XmlSerializer for T is built on every call.
        /// </summary>
        private static T Deserialize<T>(TextReader textReader)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            return (T)(xs.Deserialize(textReader));
        }
    }

    public class XmlLoader<T> where T : class
    {
        private readonly object _Padlock = new object();
        private volatile T _Object;

        /// <summary>
        /// The arguments matter only until a load succeeds. After that, every call returns the
        /// cached object, whatever assembly or resource it passes.
        /// </summary>
        public T Load(Assembly assembly, string resource)
        {
            if (_Object != null) return _Object;
            lock (_Padlock)
            {
                if (_Object != null) return _Object;
                // If deserialization throws, _Object stays null and the next call tries again.
                _Object = XmlLib.Deserialize<T>(assembly, resource);
            }
            return _Object;
        }
    }
}
