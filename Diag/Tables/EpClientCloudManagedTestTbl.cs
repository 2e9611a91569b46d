/*
 * Describes EpClientCloudManagedTestTbl: its name, a Field per column and each column's storage
 * type, with ResultType kept as an integer column and a string column. ResultType has three
 * distinct values: Ok is 0, Error 1 and Duplicate 2. passed and failed are aliases equal to Ok and
 * Error, so either spelling stores the same number.
 */
using System;
using System.Data.Sql;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EpClientCloudManagedTestTbl : Table
    {
        private const string _tableName = "EpClientCloudManagedTestTbl";

        public static new string ToString()
        {
            return _tableName;
        }

        public EpClientCloudManagedTestTbl.Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        /// <summary>
        /// TestUrl is the only column here without the _LTH suffix, in both its Field property and
        /// its enum member.
        /// </summary>
        public static Field TestUrl { get { return new Field(_tableName, Fields.TestUrl); } }
        public static Field Response_LTH { get { return new Field(_tableName, Fields.Response_LTH); } }
        public static Field ResultI_LTH { get { return new Field(_tableName, Fields.ResultI_LTH); } }
        public static Field Result_LTH { get { return new Field(_tableName, Fields.Result_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Long)]
            RowId,
            [FieldEnum(FieldType.String)]
            TestUrl,
            [FieldEnum(FieldType.String)]
            Response_LTH,
            /// <summary>
            /// Integer column of the pair the Result property is bound to; Result_LTH is the string
            /// column of that pair.
            /// </summary>
            [FieldEnum(FieldType.Int)]
            ResultI_LTH,    //Integer,
            [FieldEnum(FieldType.String)]
            Result_LTH      //String,
        }

        public enum ResultType
        {
            Ok,
            Error,
            Duplicate,
            passed = Ok,
            failed = Error,
        }
    }
}
