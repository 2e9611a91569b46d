using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrLpRegValueTbl: the registry values (RegistryValueTbl UID) the threat scan found as
    /// load points.
    /// </summary>
    public class SmrLpRegValueTbl : Table
    {
        private const string _tableName = "SmrLpRegValueTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RegValueUidFK { get { return new Field(_tableName, Fields.RegValueUidFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            RegValueUidFK,
        }
    }

    /// <summary>
    /// A row of SmrLpRegValueTbl.
    /// </summary>
    public class SmrLpRegValue : TableRow<SmrLpRegValue, SmrLpRegValueTbl>
    {
        [FieldProperty(typeof(SmrLpRegValueTbl), SmrLpRegValueTbl.Fields.RegValueUidFK)]
        public long RegValueUid { get; set; }

        public SmrLpRegValue()
        {
        }

        public SmrLpRegValue(long registryValueUid)
        {
            RegValueUid = registryValueUid;
        }
    }
}
