using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The debug settings of products as name-value lists (DebugModel.SaveValuesAsList), kept as
    /// XML in the report (DbVar) or in a file, and loaded back into copies of product models.
    /// </summary>
    public class DebugValueCollection
    {
        /// <summary>
        /// One product's saved values; Name is the product's short name.
        /// </summary>
        public class ProductValues
        {
            public string Name { get; set; }
            public List<DebugValue> Values { get; set; }
        }

        public List<ProductValues> Values { get; set; } = new List<ProductValues>();

        public DebugValueCollection()
        {
        }

        public DebugValueCollection(Dictionary<string, DebugModel> models)
        {
            foreach (var kvp in models)
            {
                if (kvp.Value != null)
                    Values.Add(new ProductValues { Name = kvp.Key, Values = kvp.Value.SaveValuesAsList() });
            }
        }

        /// <summary>
        /// For each saved product that has a model in models: a clone of the model with the saved
        /// values loaded. Products without a model are left out.
        /// </summary>
        public Dictionary<string, DebugModel> Load(Dictionary<string, DebugModel> models)
        {
            if (models == null)
                return null;
            var result = new Dictionary<string, DebugModel>();
            foreach (var product in Values)
            {
                DebugModel model;
                if (models.TryGetValue(product.Name, out model) && model != null)
                {
                    var copy = model.Clone();
                    copy.LoadValues(product.Values);
                    result[product.Name] = copy;
                }
            }
            return result;
        }

        public void SaveToDb(Db db, string name)
        {
            DbVar.Set(db, name, ToXml());
        }

        /// <summary>
        /// Null when the report holds no such variable.
        /// </summary>
        public static DebugValueCollection LoadFromDb(Db db, string name)
        {
            var xml = DbVar.Get<string>(db, name, null);
            return string.IsNullOrEmpty(xml) ? null : FromXml(xml);
        }

        public bool SaveToXmlFile(string path)
        {
            try
            {
                File.WriteAllText(path, ToXml());
                return true;
            }
            catch (IOException) { return false; }
            catch (System.UnauthorizedAccessException) { return false; }
        }

        /// <summary>
        /// Null when the file cannot be read or holds no collection.
        /// </summary>
        public static DebugValueCollection LoadFromXml(string path)
        {
            try
            {
                return FromXml(File.ReadAllText(path));
            }
            catch (IOException) { return null; }
            catch (System.InvalidOperationException) { return null; }
            catch (System.UnauthorizedAccessException) { return null; }
        }

        private string ToXml()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(DebugValueCollection)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        private static DebugValueCollection FromXml(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (DebugValueCollection)new XmlSerializer(typeof(DebugValueCollection)).Deserialize(reader);
            }
        }
    }
}
