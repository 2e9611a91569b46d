using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Named values of a report (SdVar rows): DbVar values, collected settings and user entries,
    /// told apart by VarType.
    /// </summary>
    public class SdVarTbl : Table
    {
        private const string _tableName = "SdVarTbl";

        /// <summary>
        /// Stored in VarTypeI by value; append new members at the end.
        /// </summary>
        public enum VarType
        {
            SdVar,
            String,
            File,
            User,
            Var,
            WinForm,
            WinFormBool,
            Registry,
            Ssvt_User,
        }

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field Value { get { return new Field(_tableName, Fields.Value); } }
        public static Field VarTypeI { get { return new Field(_tableName, Fields.VarTypeI); } }
        public static Field VarTypeStr { get { return new Field(_tableName, Fields.VarTypeStr); } }
        public static Field Source { get { return new Field(_tableName, Fields.Source); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId = 0,

            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            Name = 1,

            [FieldEnum(FieldType.STR)]
            Value = 2,

            [FieldEnum(FieldType.INT)]
            VarTypeI = 3,

            [FieldEnum(FieldType.STR)]
            VarTypeStr = 4,

            [FieldEnum(FieldType.STR)]
            Source = 5,
        }
    }
}
