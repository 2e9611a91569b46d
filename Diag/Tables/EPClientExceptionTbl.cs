/*
 * Describes EPClientExceptionTbl to the framework: its name, a Field object for each column and
 * the storage type of each column. EPClientException names these Fields members in its
 * FieldProperty attributes and uses the static Field properties to build SqlWhere conditions.
 * Source is kept in two columns, one integer and one string, and its values come from the Source
 * enum.
 */
using System;
using System.Data.Sql;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EPClientExceptionTbl : Table
    {
        private const string _tableName = "EPClientExceptionTbl";

        /// <summary>
        /// Because it is static and marked new, EPClientExceptionTbl.ToString() returns the table
        /// name. Calling ToString on an instance still resolves to the inherited instance method.
        /// </summary>
        public static new string ToString()
        {
            return _tableName;
        }

        public EPClientExceptionTbl.Fields Columns { get; private set; }

        /// <summary>
        /// Each getter builds a new Field for this table and column on every access, so separate
        /// queries never share a Field object.
        /// </summary>
        public static Field ExceptionType_LTH { get { return new Field(_tableName, Fields.ExceptionType_LTH); } }
        public static Field ExcludeSubdirectories_LTH { get { return new Field(_tableName, Fields.ExcludeSubdirectories_LTH); } }
        public static Field ExtensionList_LTH { get { return new Field(_tableName, Fields.ExtensionList_LTH); } }
        public static Field FirstAction_LTH { get { return new Field(_tableName, Fields.FirstAction_LTH); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Owner_LTH { get { return new Field(_tableName, Fields.Owner_LTH); } }
        public static Field ProtectionTechnology_LTH { get { return new Field(_tableName, Fields.ProtectionTechnology_LTH); } }
        public static Field ScanCategories_LTH { get { return new Field(_tableName, Fields.ScanCategories_LTH); } }
        public static Field SecondAction_LTH { get { return new Field(_tableName, Fields.SecondAction_LTH); } }
        public static Field Value_LTH { get { return new Field(_tableName, Fields.Value_LTH); } }
        public static Field ExpandedValue_LTH { get { return new Field(_tableName, Fields.ExpandedValue_LTH); } }
        public static Field SourceI_LTH { get { return new Field(_tableName, Fields.SourceI_LTH); } }
        public static Field Source_LTH { get { return new Field(_tableName, Fields.Source_LTH); } }

        /// <summary>
        /// Each member's FieldEnum attribute gives that column's storage type. The member names
        /// match the static Field properties above one to one.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            ExceptionType_LTH,
            [FieldEnum(FieldType.String)]
            ExcludeSubdirectories_LTH,
            [FieldEnum(FieldType.String)]
            ExtensionList_LTH,
            [FieldEnum(FieldType.String)]
            FirstAction_LTH,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Owner_LTH,
            [FieldEnum(FieldType.String)]
            ProtectionTechnology_LTH,
            [FieldEnum(FieldType.String)]
            ScanCategories_LTH,
            [FieldEnum(FieldType.String)]
            SecondAction_LTH,
            [FieldEnum(FieldType.String)]
            Value_LTH,
            [FieldEnum(FieldType.String)]
            ExpandedValue_LTH,
            /// <summary>
            /// Integer column of the pair the Source property is bound to; Source_LTH below is the
            /// string column of the same pair.
            /// </summary>
            [FieldEnum(FieldType.Int)]
            SourceI_LTH,    //Integer,
            [FieldEnum(FieldType.String)]
            Source_LTH      //String,
        }

        /// <summary>
        /// Admin is 0 and User is 1; Admin is what a newly constructed EPClientException carries.
        /// </summary>
        public enum Source
        {
            Admin,
            User
        }
    }
}
