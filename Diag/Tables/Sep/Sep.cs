/*
 * Maps two linked tables, one of paths and one of named, typed string values, where a value row
 * points to its path through CcPathId holding that path's RowId. Row classes tie each property to
 * a column through FieldProperty attributes, and the table classes describe column types and
 * indexes and hand out Field references for building SqlWhere filters. Value lookups run in
 * sequence: resolve the path string to its row, search for the name under that row's RowId, then
 * optionally compare the stored Type.
 */
using Alvovio.Diag.Framework;
using System;
     
namespace Alvovio.Diag.Tables.Sep
{
    public class CcPath : TableRow<CcPath, CcPathTbl>
    {
        [FieldProperty(typeof(CcPathTbl), CcPathTbl.Fields.RowId)]
        public long RowId
        {
            get; set;
        }

        [FieldProperty(typeof(CcPathTbl), CcPathTbl.Fields.ParentId)]
        public long ParentId
        {
            get; set;
        }

        [FieldProperty(typeof(CcPathTbl), CcPathTbl.Fields.Path)]
        public string Path
        {
            get; set;
        }

        [FieldProperty(typeof(CcPathTbl), CcPathTbl.Fields.Name)]
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Builds a single equality filter on the Path column and reports success only when Lookup
        /// returns a row, leaving ccPath null otherwise.
        /// </summary>
        public static bool TryLookup(Db db, string path, out CcPath ccPath)
        {
            var where = new SqlWhere().And(CcPathTbl.Path, SqlWhere.Operator.Equals, path);
            ccPath = Lookup(db, where, null);
            return (ccPath != null);
        }
    }

    public class CcPathTbl : Table
    {
        private const string _tableName = "CcPathTbl";
        /// <summary>
        /// Static and marked new, so CcPathTbl.ToString() yields the table name while calls on an
        /// instance still reach the inherited instance ToString.
        /// </summary>
        public static new string ToString()
        {
            return _tableName;
        }

        /// <summary>
        /// Path and ParentId carry an index, which serves the equality filter in CcPath.TryLookup;
        /// Name has none.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.RowId)]
            RowId,
         
            [FieldEnum(FieldType.Long, FieldIndex.Index)]
            ParentId,

            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Path,

            [FieldEnum(FieldType.String)]
            Name
        }

        public CcPathTbl.Fields Columns
        {
            get;
            private set;
        }
    
        /// <summary>
        /// Each access creates a fresh Field pairing this table's name with the column, for use in
        /// SqlWhere conditions.
        /// </summary>
        public static new Field RowId
        {
            get
            {
                return new Field(_tableName, Fields.RowId);
            }
        }
    
        public static new Field ParentId
        {
            get
            {
                return new Field(_tableName, Fields.ParentId);
            }
        }
    
        public static new Field Path
        {
            get
            {
                return new Field(_tableName, Fields.Path);
            }
        }
    
        public static new Field Name
        {
            get
            {
                return new Field(_tableName, Fields.Name);
            }
        }
    }

    public class CcValue : TableRow<CcValue, CcValueTbl>
    {
        [FieldProperty(typeof(CcValueTbl), CcValueTbl.Fields.CcPathId)]
        public long CcPathId
        {
            get; set;
        }

        [FieldProperty(typeof(CcValueTbl), CcValueTbl.Fields.Name)]
        public string Name
        {
            get; set;
        }

        [FieldProperty(typeof(CcValueTbl), CcValueTbl.Fields.Type)]
        public string Type
        {
            get; set;
        }

        [FieldProperty(typeof(CcValueTbl), CcValueTbl.Fields.Str)]
        public string Str
        {
            get; set;
        }

        /// <summary>
        /// Both conditions are joined with And, so a row matches only when it belongs to the given
        /// path row and has exactly this name.
        /// </summary>
        public static bool TryLookup(Db db, long pathId, string name, out CcValue ccValue)
        {
            var where = new SqlWhere().
                And(CcValueTbl.CcPathId, SqlWhere.Operator.Equals, pathId).
                And(CcValueTbl.Name, SqlWhere.Operator.Equals, name);
            ccValue = Lookup(db, where, null);
            return (ccValue != null);
        }

        /// <summary>
        /// Resolves the path text to its row first; if none exists the value search is skipped and
        /// the result is false with a null value.
        /// </summary>
        public static bool TryLookup(Db db, string path, string name, out CcValue ccValue)
        {
            CcPath ccPath;
            if(CcPath.TryLookup(db, path, out ccPath) == false)
            {
                ccValue = null;
                return false;
            }
            return TryLookup(db, ccPath.RowId, name, out ccValue);
        }

        /// <summary>
        /// When a row is found but its Type differs, the result is false while ccValue still holds
        /// that row; the comparison is ordinal and case sensitive.
        /// </summary>
        public static bool TryLookup(Db db, string path, string name, string type, out CcValue ccValue)
        {
            if (TryLookup(db, path, name, out ccValue) == false)
            {
                ccValue = null;
                return false;
            }
            return ccValue.Type == type;
        }
    }

    /// <summary>
    /// Rows are found by CcPathId together with Name, both indexed, and CcPathId must equal a
    /// CcPathTbl RowId for the path-based lookups to find them.
    /// </summary>
    public class CcValueTbl : Table
    {
        private const string _tableName = "CcValueTbl";
        public static new string ToString()
        {
            return _tableName;
        }

        public enum Fields
        {
            [FieldEnum(FieldType.Long, FieldIndex.Index)]
            CcPathId,

            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name,

            [FieldEnum(FieldType.String)]
            Type,

            [FieldEnum(FieldType.String)]
            Str
        }

        public CcValueTbl.Fields Columns
        {
            get;
            private set;
        }

        public static new Field CcPathId
        {
            get
            {
                return new Field(_tableName, Fields.CcPathId);
            }
        }

        public static new Field Name
        {
            get
            {
                return new Field(_tableName, Fields.Name);
            }
        }

        public static new Field Type
        {
            get
            {
                return new Field(_tableName, Fields.Type);
            }
        }

        /// <summary>
        /// Like the other column properties, returns a new Field on every call rather than a cached
        /// one.
        /// </summary>
        public static new Field Str
        {
            get
            {
                return new Field(_tableName, Fields.Str);
            }
        }
    }
}
