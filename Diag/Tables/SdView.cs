using System.IO;
using System.Text;
using System.Xml.Serialization;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A stored view: its object serialized as XML, the assembly and type to read it back with,
    /// and the viewer that displays it.
    /// </summary>
    public class SdView : TableRow<SdView, SdViewTbl>
    {
        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.DisplayedBy)]
        public string DisplayedBy { get; set; }

        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.XmlType)]
        public string XmlType { get; set; }

        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.XmlAssembly)]
        public string XmlAssembly { get; set; }

        [FieldProperty(typeof(SdViewTbl), SdViewTbl.Fields.XmlObject)]
        public string XmlObject { get; set; }

        /// <summary>
        /// Writes a view row and gives its id. A null object is stored as empty text with an
        /// empty type name.
        /// </summary>
        public static long Write(Db db, string xmlAssembly, object xmlObject, string displayedBy, ObjectName source)
        {
            var view = new SdView
            {
                DisplayedBy = displayedBy,
                Source = source,
                XmlAssembly = xmlAssembly,
                XmlType = xmlObject == null ? string.Empty : xmlObject.GetType().ToString(),
                XmlObject = ToXml(xmlObject),
            };
            return view.Write(db);
        }

        static string ToXml(object xmlObject)
        {
            if (xmlObject == null) { return string.Empty; }
            var xml = new StringBuilder();
            using (var writer = new StringWriter(xml))
            {
                new XmlSerializer(xmlObject.GetType()).Serialize(writer, xmlObject);
            }
            return xml.ToString();
        }
    }

    /// <summary>
    /// A path in the view tree of a profile, naming the view shown there.
    /// </summary>
    public class SdViewPath : TableRow<SdViewPath, SdViewPathTbl>
    {
        [FieldProperty(typeof(SdViewPathTbl), SdViewPathTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdViewPathTbl), SdViewPathTbl.Fields.Path)]
        public string Path { get; set; }

        [FieldProperty(typeof(SdViewPathTbl), SdViewPathTbl.Fields.ViewRowIdFK)]
        public long ViewRowId { get; set; }

        [FieldProperty(typeof(SdViewPathTbl), SdViewPathTbl.Fields.ProfileRowIdFK)]
        public long ProfileRowId { get; set; }

        public SdViewPath()
        {
        }

        public SdViewPath(string path, long viewRowId, long profileRowId)
        {
            Path = path;
            ViewRowId = viewRowId;
            ProfileRowId = profileRowId;
        }

        /// <summary>
        /// The path row under the named profile, or null when there is none.
        /// </summary>
        public static SdViewPath Lookup(Db db, string profileName, string path)
        {
            var sql = new Sql<SdViewPathTbl>(db);
            sql.Join(SqlInst.JoinType.Inner, SdViewProfileTbl.RowId, SdViewPathTbl.ProfileRowIdFK);
            sql.Where.And(SdViewProfileTbl.Name, SqlWhere.Operator.Equal, profileName)
                     .And(SdViewPathTbl.Path, SqlWhere.Operator.Equal, path);
            return LookupList(sql).Find(p => true);
        }
    }

    /// <summary>
    /// A named profile of view paths.
    /// </summary>
    public class SdViewProfile : TableRow<SdViewProfile, SdViewProfileTbl>
    {
        [FieldProperty(typeof(SdViewProfileTbl), SdViewProfileTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdViewProfileTbl), SdViewProfileTbl.Fields.Name)]
        public string Name { get; set; }
    }
}
