using System.Reflection;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Operating system values (environment variables, Windows folders, computer names), one row
    /// per name, kind and system view (OsVar).
    /// </summary>
    public class OsVarTbl : Table
    {
        private const string _tableName = "OsVarTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Stored in TypeI by value, and as "&lt;name&gt;_LT" in Type_LTHD.
        /// </summary>
        public enum VarType
        {
            Environment,
            EnvironmentSystem,
            EnvironmentUser,
            ComputerName,
            // Spellings the product collectors use.
            env = Environment,
            winFolder = EnvironmentUser,
        }

        public enum MatchType
        {
            Exact,
        }

        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Value_LTH { get { return new Field(_tableName, Fields.Value_LTH); } }
        public static Field TypeI { get { return new Field(_tableName, Fields.TypeI); } }
        public static Field Type_LTHD { get { return new Field(_tableName, Fields.Type_LTHD); } }
        public static Field SystemViewI { get { return new Field(_tableName, Fields.SystemViewI); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Value_LTH,
            [FieldEnum(FieldType.Integer)]
            TypeI,
            [FieldEnum(FieldType.String)]
            Type_LTHD,
            [FieldEnum(FieldType.Integer)]
            SystemViewI,
        }

        /// <summary>
        /// The translation id of a kind: its first declared name with "_LT".
        /// </summary>
        internal static string TypeLT(VarType type)
        {
            foreach (var field in typeof(VarType).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (type.Equals(field.GetValue(null)))
                {
                    return field.Name + "_LT";
                }
            }
            return type + "_LT";
        }

        /// <summary>
        /// The value of name of this kind, or defaultValue when there is none.
        /// </summary>
        public static T Get<T>(Db db, VarType type, string name, T defaultValue)
        {
            return Get(db, type, name, null, defaultValue);
        }

        /// <summary>
        /// The value whose name matches exactly, or default(T) when there is none.
        /// </summary>
        public static T Get<T>(Db db, VarType type, string name, MatchType match)
        {
            return Get(db, type, name, null, default(T));
        }

        /// <summary>
        /// The value of name of this kind written for the given system view, or default(T).
        /// </summary>
        public static T Get<T>(Db db, VarType type, string name, SystemView view)
        {
            return Get(db, type, name, (int?)view, default(T));
        }

        static T Get<T>(Db db, VarType type, string name, int? view, T defaultValue)
        {
            using (var sql = new Sql<OsVarTbl>(db))
            {
                sql.AddField(Value_LTH);
                sql.Where.And(TypeI, SqlWhere.Operator.Equal, (int)type)
                         .And(Name_LTH, SqlWhere.Operator.Equal, name);
                if (view != null)
                {
                    sql.Where.And(SystemViewI, SqlWhere.Operator.Equal, view.Value);
                }
                var rows = sql.ExecuteRows();
                if (rows.Rows.Count == 0)
                {
                    return defaultValue;
                }
                return SdConvert.ChangeType<T>(rows.Rows[0][0], defaultValue);
            }
        }
    }

    /// <summary>
    /// One operating system value; collectors reuse one object, setting Name and Value before
    /// each Write.
    /// </summary>
    public class OsVar : TableRow<OsVar, OsVarTbl>
    {
        OsVarTbl.VarType _VarType;

        [FieldProperty(typeof(OsVarTbl), OsVarTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(OsVarTbl), OsVarTbl.Fields.Value_LTH)]
        public string Value { get; set; }

        [FieldProperty(typeof(OsVarTbl), OsVarTbl.Fields.TypeI)]
        public OsVarTbl.VarType VarType
        {
            get { return _VarType; }
            set { _VarType = value; TypeLT = OsVarTbl.TypeLT(value); }
        }

        [FieldProperty(typeof(OsVarTbl), OsVarTbl.Fields.Type_LTHD)]
        public string TypeLT { get; set; }

        [FieldProperty(typeof(OsVarTbl), OsVarTbl.Fields.SystemViewI)]
        public SystemView SystemView { get; set; }
    }
}
