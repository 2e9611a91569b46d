namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A table of text columns keyed by class name. It has no Field properties, so its columns are
    /// reached through the Fields enum.
    /// </summary>
    public class SdJson : Framework.Table
    {
        private const string _tableName = "SdJson";
        public static string ToString() { return _tableName; }
        /// <summary>
        /// Columns is typed as SdCmdTbl.Fields, not as this class's own Fields enum.
        /// </summary>
        public SdCmdTbl.Fields Columns { get; private set; }

        /// <summary>
        /// fields in the table.  This is the means to access them in sql statments, when there is no class 
        /// available to easily do it.
        /// </summary>
        public enum Fields
        {
            [Framework.FieldEnum(Framework.FieldType.Text)]ClassName = 0,
            [Framework.FieldEnum(Framework.FieldType.Text)]SdupdateValue,
            [Framework.FieldEnum(Framework.FieldType.Text)]Json
        }
    }
}
