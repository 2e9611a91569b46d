using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os.SepConfigs;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The policy settings of one decrypted data file, read into the SepConfigs classes and kept in
    /// the report database.
    /// </summary>
    public static class SepConfig
    {
        static readonly Dictionary<string, XmlSerializer> _Serializers = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// The data is policy XML. Each outermost element named after a SepConfigs class is read into
        /// that class and written whole as one SdVarClass row, source "class.file name" (for example
        /// "Alvovio.Diag.Os.SepConfigs.AVAutoProtect.Protection.dat"); inside any other element such
        /// elements are looked for. Data that is not XML throws XmlException.
        /// </summary>
        public static void Create(Db db, string name, byte[] sepDat)
        {
            var doc = new XmlDocument();
            using (var stream = new MemoryStream(sepDat))
                doc.Load(stream);
            Create(db, name, doc.DocumentElement);
        }

        static void Create(Db db, string name, XmlElement element)
        {
            Type type = typeof(Schema).Assembly.GetType(typeof(Schema).Namespace + "." + element.LocalName);
            if (type == null || !type.IsSubclassOf(typeof(Schema)))
            {
                foreach (XmlNode child in element.ChildNodes)
                    if (child is XmlElement)
                        Create(db, name, (XmlElement)child);
                return;
            }
            object config = Serializer(type, element).Deserialize(new XmlNodeReader(element));
            new SdVarClass("Os.dll", config, new ObjectName(config, name)).Write(db);
        }

        /// <summary>
        /// One serializer per class and XML namespace for the life of the process.
        /// </summary>
        static XmlSerializer Serializer(Type type, XmlElement element)
        {
            string key = type.Name + " " + element.NamespaceURI;
            lock (_Serializers)
            {
                XmlSerializer serializer;
                if (!_Serializers.TryGetValue(key, out serializer))
                    _Serializers[key] = serializer = new XmlSerializer(type, new XmlRootAttribute(element.LocalName) { Namespace = element.NamespaceURI });
                return serializer;
            }
        }
    }
}
