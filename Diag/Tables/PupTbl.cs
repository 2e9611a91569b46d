/*
 * Declares the PupTbl schema: ten columns, one per member of Fields, each typed by FieldEnum, with
 * no index on any of them. Each static property returns a new Field that joins the table name to a
 * member. Apart from the BigInteger UUID_LTH and the DateTime InstallDate_LTH, all columns are
 * String, so they keep whatever text a writer supplies.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table PupTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class PupTbl : Table
    {
        private const string _tableName = "PupTbl";

        /// <summary>
        /// Static and hiding the inherited ToString, so PupTbl.ToString() gives the table name.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field UUID_LTH { get { return new Field(_tableName, Fields.UUID_LTH); } }
        public static Field ProductName_LTH { get { return new Field(_tableName, Fields.ProductName_LTH); } }
        public static Field DisplayVersion_LTH { get { return new Field(_tableName, Fields.DisplayVersion_LTH); } }
        public static Field Kblink_LTH { get { return new Field(_tableName, Fields.Kblink_LTH); } }
        public static Field InstallDate_LTH { get { return new Field(_tableName, Fields.InstallDate_LTH); } }
        public static Field InstallLocation_LTH { get { return new Field(_tableName, Fields.InstallLocation_LTH); } }
        public static Field InstallSource_LTH { get { return new Field(_tableName, Fields.InstallSource_LTH); } }
        public static Field Publisher_LTH { get { return new Field(_tableName, Fields.Publisher_LTH); } }
        public static Field UninstallString_LTH { get { return new Field(_tableName, Fields.UninstallString_LTH); } }
        public static Field Found_LTH { get { return new Field(_tableName, Fields.Found_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger)]
            UUID_LTH,
            [FieldEnum(FieldType.String)]
            ProductName_LTH,
            [FieldEnum(FieldType.String)]
            DisplayVersion_LTH,
            [FieldEnum(FieldType.String)]
            Kblink_LTH,
            /// <summary>
            /// A DateTime column, unlike the String columns around it, so install dates are stored
            /// typed rather than as text.
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            InstallDate_LTH,
            [FieldEnum(FieldType.String)]
            InstallLocation_LTH,
            [FieldEnum(FieldType.String)]
            InstallSource_LTH,
            [FieldEnum(FieldType.String)]
            Publisher_LTH,
            [FieldEnum(FieldType.String)]
            UninstallString_LTH,
            /// <summary>
            /// A String column, not a Boolean one, so anything stored in it is read back as text.
            /// </summary>
            [FieldEnum(FieldType.String)]
            Found_LTH,
        }
    }
}
