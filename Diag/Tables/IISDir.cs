using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// IIS metabase directories (ADSI paths without the root) whose properties IISPropertyTbl
    /// holds by DirIdFK.
    /// </summary>
    public class IISDirTbl : Table
    {
        private const string _tableName = "IISDirTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Path_LTH { get { return new Field(_tableName, Fields.Path_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Path_LTH,
        }
    }

    public class IISDir : TableRow<IISDir, IISDirTbl>
    {
        [FieldProperty(typeof(IISDirTbl), IISDirTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(IISDirTbl), IISDirTbl.Fields.Path_LTH)]
        public string Path { get; set; }

        /// <summary>
        /// The directory row of this path, written first when the collector has not met it yet.
        /// </summary>
        public static IISDir GetIISDir(Os.IIISCollector collector, Db db, string path)
        {
            var dir = Lookup(db, new SqlWhere().And(IISDirTbl.Path_LTH, SqlWhere.Operator.Equal, path), null);
            if (dir == null)
            {
                dir = new IISDir { Path = path };
                dir.Write(db);
            }
            return dir;
        }
    }
}
