using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Alvovio.Diag.Framework;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;

namespace Alvovio.Diag.Tables
{
    // CONSIDER: This is somewhat related to SdVar.  Currently, this class writes the serialized form of
    //           the Os.* class; likely, this should be considered a separate thing.  It's hard to include that
    //           support into the existing SdVar class, so currently, it lives here.
    // INTENTIONALLY: Not a table, just a descriptor
    internal static class SdVarClassesMoved
    {
        /// <summary>
        /// Maps a full type name to the assembly that now holds it, so that rows saved under an
        /// older assembly name can still be loaded.
        /// </summary>
        static readonly Dictionary<string, string> _ClassesMoved = new Dictionary<string, string>
        {
            { "Alvovio.Diag.Os.CurrentCulture", "ValreFen.dll" },
            { "Alvovio.Diag.Os.DotNet"        , "ValreFen.dll" },
            { "Alvovio.Diag.Os.PageFile"      , "ValreFen.dll" },
            { "Alvovio.Diag.Os.SystemInformation", "ValreFen.dll" },
            { "Alvovio.Diag.Os.Memory"        , "ValreFen.dll" }
        };

        internal static string CurrentAssembly(string className, string assembly)
        {
            string classAssembly;
            // Types that are not listed keep the assembly name stored with the row.
            return _ClassesMoved.TryGetValue(className, out classAssembly) ? classAssembly : assembly;
        }
    }

    /// <summary>
    /// Summary description for SdVarClass.
    /// </summary>
    public class SdVarClass : TableRow<SdVarClass, SdVarClassTbl>
    {   
        // KEEP: Corresponds to SdVarClassTbl, the object
        //         that you read from/write to the database.
        // NOTE: KEEP the attributes if you have and they still
        //       apply; some columns may be deleted.
        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.XmlObject)]
        public string XmlObjectStr { get; set; }

        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.XmlType)]
        public string XmlTypeStr { get; set; }

        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.XmlAssembly)]
        public string XmlAssembly { get; set; }

        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdVarClassTbl), SdVarClassTbl.Fields.IsJson, MinDbVersion="2.1.213")]
        public bool IsJson { get; set; }

        public SdVarClass(){}

        /// <summary>
        /// IsJson must be set before ObjectToXml is called, because that flag picks JSON or XML. A
        /// null object is stored as empty text with an empty type name.
        /// </summary>
        public SdVarClass(string assemblyName, object objectToSerialize, ObjectName source, bool useJson = false)
        {
            IsJson = useJson;
            XmlAssembly = assemblyName;
            XmlObjectStr = ObjectToXml(objectToSerialize);
            XmlTypeStr  = objectToSerialize == null ? string.Empty : objectToSerialize.GetType().ToString();
            Source = source;
        }

        private string ObjectToXml(object xmlObject)
        {
            if (xmlObject == null) { return string.Empty; }
            if (IsJson) { return ObjectToJson(xmlObject); }

            StringBuilder xmlStr = new StringBuilder();
            XmlSerializer xmlSerializer = new XmlSerializer(xmlObject.GetType());

            using (var stringWriter = new StringWriter(xmlStr))
            {
                xmlSerializer.Serialize(stringWriter, xmlObject);
            }

            return xmlStr.ToString();
        }

        private string ObjectToJson(object xmlObject)
        {
            return JsonConvert.SerializeObject(xmlObject);
        }

        /// <summary>
        /// The type is resolved by creating an instance from the assembly file in exeDir, so the
        /// type needs a public parameterless constructor. The instance itself is discarded and only
        /// its type is kept.
        /// </summary>
        public object GetObject(string exeDir)
        {
            string assemblyName = SdVarClassesMoved.CurrentAssembly(XmlTypeStr, XmlAssembly);
            // Types built into this program are found here; others load from their assembly file.
            Type objType = Type.GetType(XmlTypeStr) ?? Activator.CreateInstanceFrom(Path.Combine(exeDir, assemblyName), XmlTypeStr).Unwrap().GetType();
            return IsJson ? JsonConvert.DeserializeObject(XmlObjectStr, objType) : DeserializeFromXml(objType, XmlObjectStr);
        }

        private T DeserializeFromXml<T>(string xml)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (var stringReader = new StringReader(xml))
            {
                return (T)xmlSerializer.Deserialize(stringReader);
            }
        }

        private object DeserializeFromXml(Type objType, string xml)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(objType);
            using (var stringReader = new StringReader(xml))
            {
                return xmlSerializer.Deserialize(stringReader);
            }
        }

        public static T Lookup<T>(Db db, ObjectName source, string exeDir, bool isJson = false)
        {
            SqlWhere sqlWhere = new SqlWhere().And<string>(SdVarClassTbl.Source, SqlWhere.Operator.EQUALS, source.Name);
            return (T)Lookup(db, sqlWhere, exeDir, isJson);
        }

        public static T Lookup<T>(Db db, long rowId, string exeDir, bool isJson = false)
        {
            return (T)Lookup(db, rowId, exeDir, isJson);
        }

        public static object Lookup(Db db, ObjectName source, string exeDir, bool isJson = false)
        {
            SqlWhere sqlWhere = new SqlWhere().And<string>(SdVarClassTbl.Source, SqlWhere.Operator.EQUALS, source.Name);
            return Lookup(db, sqlWhere, exeDir, isJson);
        }

        public static object Lookup(Db db, long rowId, string exeDir, bool isJson = false)
        {
            SqlWhere sqlWhere = new SqlWhere().And<long>(SdVarClassTbl.RowId, SqlWhere.Operator.EQUALS, rowId);
            return Lookup(db, sqlWhere, exeDir, isJson);
        }

        /// <summary>
        /// The stored IsJson column is kept; the caller's isJson flag can only add JSON, not
        /// remove it. The code does not check for a missing row before use.
        /// </summary>
        static object Lookup(Db db, SqlWhere sqlWhere, string exeDir, bool isJson)
        {
            SdVarClass varClass = TableRow<SdVarClass, SdVarClassTbl>.Lookup(db, sqlWhere);
            // The stored flag is combined with the caller's argument before deserializing.
            varClass.IsJson = varClass.IsJson || isJson;
            return varClass.GetObject(exeDir);
        }

        public static void Delete(Db db, long rowId)
        {
            using (Sql<SdVarClassTbl> sql = new Sql<SdVarClassTbl>(db))
            {
                sql.Where.And<long>(SdVarClassTbl.RowId, SqlWhere.Operator.EQUALS, rowId);
                sql.Delete(DbException.Throw.ALWAYS);
            }
        }

        /// <summary>
        /// A row with no RowId (0) is matched by assembly and type, which updates every row that
        /// shares them. Only the serialized object column is written.
        /// </summary>
        public void Update(Db db)
        {
            SqlWhere where = null;
            if (RowId == 0)
            {
                where = new SqlWhere()
                            .And<string>(SdVarClassTbl.XmlAssembly, SqlWhere.Operator.EQUALS, XmlAssembly)
                            .And<string>(SdVarClassTbl.XmlType, SqlWhere.Operator.EQUALS, XmlTypeStr);
            }
            else
            {
                where = new SqlWhere()
                            .And<long>(SdVarClassTbl.RowId, SqlWhere.Operator.EQUALS, RowId);
            }

            base.Update(db, new List<Field>{SdVarClassTbl.XmlObject}, where);                
        }
    }
}
