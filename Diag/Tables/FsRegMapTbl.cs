/*
 * Stores the names a product plug-in gives to collected folders and files, and resolves such a
 * name back to a path. FsRegMapTbl defines the columns and FsRegMap is the typed row. GetPath
 * reads the map row, then FsFiles when it is a file, then FsDirectories for the folder path.
 * ObjIdFK holds a directory UID or a file UID depending on LinkTypeI, and the DirId property
 * carries it in both cases.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Names of folders and files a product plug-in found (e.g. "Selsarex_CLMSTORAGE"), mapped to the collected folder or file.
    /// </summary>
    public class FsRegMapTbl : Table
    {
        private const string _tableName = "FsRegMapTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Whether the name maps to a folder (ObjIdFK is an FsDirectories UID) or a file (an FsFiles UID).
        /// </summary>
        public enum LinkType
        {
            Dir,
            File,
        }

        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field ObjIdFK { get { return new Field(_tableName, Fields.ObjIdFK); } }
        public static Field LinkTypeI { get { return new Field(_tableName, Fields.LinkTypeI); } }
        public static Field LinkType_LTHD { get { return new Field(_tableName, Fields.LinkType_LTHD); } }
        public static Field SystemViewI { get { return new Field(_tableName, Fields.SystemViewI); } }
        public static Field ShortName { get { return new Field(_tableName, Fields.ShortName); } }

        public enum Fields
        {
            /// <summary>
            /// Indexed because every lookup here filters on Name.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name,
            [FieldEnum(FieldType.BigInteger)]
            ObjIdFK,
            [FieldEnum(FieldType.Integer)]
            LinkTypeI,
            [FieldEnum(FieldType.String)]
            LinkType_LTHD,
            [FieldEnum(FieldType.Integer)]
            SystemViewI,
            [FieldEnum(FieldType.String)]
            ShortName,
        }
    }

    public class FsRegMap : TableRow<FsRegMap, FsRegMapTbl>
    {
        [FieldProperty(typeof(FsRegMapTbl), FsRegMapTbl.Fields.Name)]
        public string Name { get; set; }

        /// <summary>
        /// Despite its name, DirId is a file UID when LinkType is File; GetPath checks LinkType
        /// before using it.
        /// </summary>
        [FieldProperty(typeof(FsRegMapTbl), FsRegMapTbl.Fields.ObjIdFK)]
        public long DirId { get; set; }

        [FieldProperty(typeof(FsRegMapTbl), FsRegMapTbl.Fields.LinkTypeI, FsRegMapTbl.Fields.LinkType_LTHD)]
        public FsRegMapTbl.LinkType LinkType { get; set; }

        [FieldProperty(typeof(FsRegMapTbl), FsRegMapTbl.Fields.SystemViewI)]
        public SystemView SystemView { get; set; }

        [FieldProperty(typeof(FsRegMapTbl), FsRegMapTbl.Fields.ShortName)]
        public string ShortName { get; set; }

        public FsRegMap()
        {
        }

        /// <summary>
        /// Sets every mapped property; the parameterless constructor above leaves them at their
        /// defaults.
        /// </summary>
        public FsRegMap(string name, long objId, FsRegMapTbl.LinkType linkType, SystemView view, string shortName)
        {
            Name = name;
            DirId = objId;
            LinkType = linkType;
            SystemView = view;
            ShortName = shortName;
        }

        /// <summary>
        /// The mapping of this name; throws FieldNotFound when there is none.
        /// </summary>
        public static FsRegMap Lookup(Db db, string name)
        {
            return Lookup(db, new SqlWhere().And(FsRegMapTbl.Name, SqlWhere.Operator.Equal, name));
        }

        /// <summary>
        /// Narrows the match to one link type, for a name that could map to both a folder and a
        /// file.
        /// </summary>
        public static FsRegMap Lookup(Db db, string name, FsRegMapTbl.LinkType linkType)
        {
            return Lookup(db, new SqlWhere().And(FsRegMapTbl.Name, SqlWhere.Operator.Equal, name)
                .And(FsRegMapTbl.LinkTypeI, SqlWhere.Operator.Equal, linkType));
        }

        /// <summary>
        /// The collected path the name maps to, or null when the name or its folder has no row.
        /// </summary>
        public static string GetPath(Db db, string name)
        {
            // Passing null as the third argument lets a missing name come back as null and end the
            // method here, instead of the FieldNotFound the two-argument Lookup throws.
            var map = Lookup(db, new SqlWhere().And(FsRegMapTbl.Name, SqlWhere.Operator.Equal, name), null);
            if (map == null)
                return null;
            if (map.LinkType == FsRegMapTbl.LinkType.Dir)
                return DirPath(db, map.DirId);
            using (var sql = new Sql<FsFiles>(db))
            {
                // Columns are read back by position, so ParentDirectory_LTH is rows[0][0] and
                // Filename_LTH is rows[0][1]; reordering these breaks the conversions below.
                sql.AddFields(FsFiles.ParentDirectory_LTH, FsFiles.Filename_LTH);
                sql.Where.And(FsFiles.UID, SqlWhere.Operator.Equal, map.DirId);
                var rows = sql.ExecuteRows(DbException.Throw.No).Rows;
                if (rows.Count == 0)
                    return null;
                // Only the first matching row is used. For example, a file row with parent 7 and
                // name "app.log", where directory 7 has the path "C:\Data", gives
                // "C:\Data\app.log".
                var dir = DirPath(db, Convert.ToInt64(rows[0][0]));
                return dir == null ? null : System.IO.Path.Combine(dir, Convert.ToString(rows[0][1]));
            }
        }

        /// <summary>
        /// Reads one directory's Path_LTH by its UID; GetPath uses it both for folder mappings and
        /// for a file's parent.
        /// </summary>
        static string DirPath(Db db, long dirId)
        {
            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.AddField(FsDirectories.Path_LTH);
                sql.Where.And(FsDirectories.UID, SqlWhere.Operator.Equal, dirId);
                return sql.ExecuteScalar<string>();
            }
        }
    }
}
