/*
 * Declares the schema of a log table of update runs, holding start and end times, an error code
 * with details, and several update counts. It supplies the table name, the typed column list and
 * static Field accessors used when building queries.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using System;
using System.Data.Common;

namespace Alvovio.Diag.Tables
{
    public class LiveupdateLogTbl : Table
    {
        private const string _tableName = "LiveupdateLogTbl";
        /// <summary>
        /// Hides object.ToString with a static method that returns the table name, the form passed
        /// to new Sql as the table in queries such as the ones in GetAlphaNumericVersion.
        /// </summary>
        public static new String ToString() { return _tableName; }

        /// <summary>
        /// Member order sets the underlying values 0 to 6 noted beside each member, and each
        /// FieldEnum attribute gives the column's stored type. Reordering the members changes those
        /// values.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.String)]       StartTime_LTH,           // 0
            [FieldEnum(FieldType.String)]       EndTime_LTH,             // 1
            [FieldEnum(FieldType.Int)]          ErrorCode_LTH,           // 2
            [FieldEnum(FieldType.String)]       ErrorDetails_LTH,        // 3
            [FieldEnum(FieldType.Int)]          AvailableUpdates_LTH,    // 4
            [FieldEnum(FieldType.Int)]          SuccessfulUpdates_LTH,   // 5
            [FieldEnum(FieldType.Int)]          FailesUpdates_LTH,       // 6
        }

        //columns
        public LiveupdateLogTbl.Fields Columns { get; private set; }

        //static properties
        public static Field StartTime_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.StartTime_LTH); } }
        /// <summary>
        /// Each getter builds a new Field from the table name and its Fields member on every
        /// access.
        /// </summary>
        public static Field EndTime_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.EndTime_LTH); } }
        public static Field ErrorCode_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.ErrorCode_LTH); } }
        public static Field ErrorDetails_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.ErrorDetails_LTH); } }
        public static Field AvailableUpdates_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.AvailableUpdates_LTH); } }
        public static Field SuccessfulUpdates_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.SuccessfulUpdates_LTH); } }
        public static Field FailesUpdates_LTH { get { return new Field(_tableName, LiveupdateLogTbl.Fields.FailesUpdates_LTH); } }
    }
}
