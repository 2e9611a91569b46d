namespace Alvovio.Diag.Tables
{
    public class SdKeyValueTbl : Framework.Table
    {
        private const string _tableName = "SdKeyValueTbl";
        public static string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// These values are stored in StatusI by position. Error is 0 and Information is 3, so
        /// append new members only at the end.
        /// </summary>
        public enum Status
        {
            Error,	             //dalrelin thinks theres a problem with this check
            Warning,             //theres a warning present
            Ok,                  //Check passed
            Information,         //Information is present but not necessarily in an error or warning status, but it may be useful
            Info = Information,
            OK = Ok,
        }

        //Fields
        public static Framework.Field Product { get { return new Framework.Field(_tableName, Fields.Product); } }
        public static Framework.Field LookupName { get { return new Framework.Field(_tableName, Fields.LookupName); } }
        public static Framework.Field Key { get { return new Framework.Field(_tableName, Fields.Key); } }
        public static Framework.Field Value { get { return new Framework.Field(_tableName, Fields.Value); } }
        public static Framework.Field StatusI { get { return new Framework.Field(_tableName, Fields.StatusI); } }
        public static Framework.Field Status_LTH { get { return new Framework.Field(_tableName, Fields.Status_LTH); } }

        /// <summary>
        /// fields in the table.  This is the means to access them in sql statments, when there is no class 
        /// available to easily do it.
        /// </summary>
        public enum Fields
        {
            /// <summary>
            /// Only StatusI is indexed. Filtering by Product and LookupName scans the table.
            /// </summary>
            [Framework.FieldEnum(Framework.FieldType.Text)]Product = 0,
            [Framework.FieldEnum(Framework.FieldType.Text)]LookupName,
            [Framework.FieldEnum(Framework.FieldType.Text)]Key,
            [Framework.FieldEnum(Framework.FieldType.Text)]Value,
            [Framework.FieldEnum(Framework.FieldType.Integer, Framework.FieldIndex.Plain)]StatusI,
            [Framework.FieldEnum(Framework.FieldType.Text)]Status_LTH
        }
    }
}
