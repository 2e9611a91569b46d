using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /**
     * Table of autofix entries and their results.
     */
    public class SdAutofixTbl : Table
    {
        /**
         * Table name should be the same as the .cs file since reflection during load of these tables is overkill.
         */
        private const string _tableName = "SdAutofixTbl";

        /// <summary>
        /// Static and hiding the inherited ToString, so the table name is read without an instance.
        /// </summary>
        public new static string ToString()
        {
            return _tableName;
        }

        public Fields Columns { get; private set; }

        /// <summary>
        /// Each getter returns a new Field for this table. The property names mirror the enum
        /// members they wrap.
        /// </summary>
        public static Field AutofixId { get { return new Field(_tableName, Fields.AutofixId); } }
        public static Field AutofixResultI { get { return new Field(_tableName, Fields.AutofixResultI); } }
        public static Field DataType { get { return new Field(_tableName, Fields.DataType); } }
        public static Field DataDll { get { return new Field(_tableName, Fields.DataDll); } }
        public static Field AutofixType { get { return new Field(_tableName, Fields.AutofixType); } }
        public static Field AutofixDll { get { return new Field(_tableName, Fields.AutofixDll); } }

        /**
         * Enumeration of the table columns
         */
        public enum Fields
        {
            /// <summary>
            /// Required index on AutofixId. SdAutofix.Update locates rows by this column.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.RequiredIndex)]
            AutofixId,

            /// <summary>
            /// SdAutofix.LookupList filters on this column, which this index serves.
            /// </summary>
            [FieldEnum(FieldType.Integer, FieldIndex.RegularIndex)]
            AutofixResultI,

            [FieldEnum(FieldType.String)]
            DataType,

            [FieldEnum(FieldType.String)]
            DataDll,

            [FieldEnum(FieldType.String)]
            AutofixType,

            [FieldEnum(FieldType.String)]
            AutofixDll
        }

    }//End: class SdAutofixTbl
}
