using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /**
     * Scheduled task data
     * Refer to this document for more information.
     * https://msdn.microsoft.com/en-us/library/windows/desktop/aa383604(v=vs.85).aspx
     */
    public class ScheduledTasks : Table
    {
        /// <summary>
        /// Single source of the table name. ToString returns it and every static Field below is
        /// built from it, so renaming it here renames the table for all column references.
        /// </summary>
        private const string _tableName = "ScheduledTasks";

        /// <summary>
        /// This is static and marked new, so ScheduledTasks.ToString() yields the table name
        /// without an instance. It hides the inherited ToString rather than overriding it.
        /// </summary>
        public new static string ToString()
        {
            return _tableName;
        }

        public Fields Columns { get; private set; }

        /// <summary>
        /// Each getter builds a fresh Field that pairs this table's name with an enum member, so
        /// two reads give distinct objects. Path_LTH is the only column here declared with a
        /// required index.
        /// </summary>
        public static Field Path_LTH { get { return new Field(_tableName, Fields.Path_LTH); } }
        public static Field ParentFolder_LTH { get { return new Field(_tableName, Fields.ParentFolder_LTH); } }
        public static Field Compatibility_LTHD { get { return new Field(_tableName, Fields.Compatibility_LTHD); } }
        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field Author_LTH { get { return new Field(_tableName, Fields.Author_LTH); } }
        public static Field Version_LTH { get { return new Field(_tableName, Fields.Version_LTH); } }
        /// <summary>
        /// CreationDate, LastRunTime and NextRunTime are the only DateTime columns of this table.
        /// The other time-like values are strings.
        /// </summary>
        public static Field CreationDate_LTH { get { return new Field(_tableName, Fields.CreationDate_LTH); } }
        public static Field Documentation_LTH { get { return new Field(_tableName, Fields.Documentation_LTH); } }
        public static Field URI_LTH { get { return new Field(_tableName, Fields.URI_LTH); } }
        public static Field Source_LTH { get { return new Field(_tableName, Fields.Source_LTH); } }
        public static Field LastRunTime_LTH { get { return new Field(_tableName, Fields.LastRunTime_LTH); } }
        public static Field NextRunTime_LTH { get { return new Field(_tableName, Fields.NextRunTime_LTH); } }
        public static Field LastTaskResult_LTH { get { return new Field(_tableName, Fields.LastTaskResult_LTH); } }
        public static Field NumberOfMissedRuns_LTH { get { return new Field(_tableName, Fields.NumberOfMissedRuns_LTH); } }
        /// <summary>
        /// Status, MultipleInstancePolicy, Priority, LogonType, RunLevel and TokenSidType are
        /// stored as integer codes, not text.
        /// </summary>
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        /// <summary>
        /// Flags is one integer holding several bits. For example, 5 is the bit string 101, so bits
        /// 0 and 2 are set.
        /// </summary>
        public static Field Flags_LTH { get { return new Field(_tableName, Fields.Flags_LTH); } }
        public static Field MultipleInstancePolicy_LTHD { get { return new Field(_tableName, Fields.MultipleInstancePolicy_LTHD); } }
        public static Field Priority_LTHD { get { return new Field(_tableName, Fields.Priority_LTHD); } }
        /// <summary>
        /// RestartInterval, ExecutionTimeLimit, DeleteExpiredTaskAfter, IdleDuration and
        /// IdleDeadline are string columns, so they compare and sort as text rather than as
        /// durations.
        /// </summary>
        public static Field RestartInterval_LTH { get { return new Field(_tableName, Fields.RestartInterval_LTH); } }
        /// <summary>
        /// RestartCount is the one restart setting stored as an integer.
        /// </summary>
        public static Field RestartCount_LTH { get { return new Field(_tableName, Fields.RestartCount_LTH); } }
        public static Field ExecutionTimeLimit_LTH { get { return new Field(_tableName, Fields.ExecutionTimeLimit_LTH); } }
        public static Field DeleteExpiredTaskAfter_LTH { get { return new Field(_tableName, Fields.DeleteExpiredTaskAfter_LTH); } }
        public static Field IdleDuration_LTH { get { return new Field(_tableName, Fields.IdleDuration_LTH); } }
        public static Field IdleDeadline_LTH { get { return new Field(_tableName, Fields.IdleDeadline_LTH); } }
        public static Field LogonType_LTHD { get { return new Field(_tableName, Fields.LogonType_LTHD); } }
        public static Field RunLevel_LTHD { get { return new Field(_tableName, Fields.RunLevel_LTHD); } }
        public static Field TokenSidType_LTHD { get { return new Field(_tableName, Fields.TokenSidType_LTHD); } }
        /// <summary>
        /// Principal, user and group identities are all kept as strings, and none of them is
        /// indexed.
        /// </summary>
        public static Field PrincipalId_LTH { get { return new Field(_tableName, Fields.PrincipalId_LTH); } }
        public static Field PrincipalName_LTH { get { return new Field(_tableName, Fields.PrincipalName_LTH); } }
        public static Field UserId_LTH { get { return new Field(_tableName, Fields.UserId_LTH); } }
        public static Field GroupId_LTH { get { return new Field(_tableName, Fields.GroupId_LTH); } }
        public static Field RequiredPrivileges_LTH { get { return new Field(_tableName, Fields.RequiredPrivileges_LTH); } }

        /**
         * Enumeration of the table columns
         * 
         * This is a representaion of a scheduled task object as it exists within Windows.
         */
        public enum Fields
        {
            //#  The full path to the task.
            //path (LTH) = Path_LTH
            [FieldEnum(FieldType.String, FieldIndex.RequiredIndex)]
            Path_LTH,

            // Parent folder of the task path.
            [FieldEnum(FieldType.String)]
            ParentFolder_LTH,

            /// <summary>
            /// Stored as an integer code, not text, and declared without an index.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            Compatibility_LTHD,

            //#  Attribute	Values (type) = description (LTHD)
            [FieldEnum(FieldType.String)]
            Description_LTH,
            //author (LTH) = Author_LTH
            [FieldEnum(FieldType.String)]
            Author_LTH,
            //version (LTH) = Version_LTH
            [FieldEnum(FieldType.String)]
            Version_LTH,
            //creation_date (LTH) = CreationDate_LTH
            [FieldEnum(FieldType.DateTime)]
            CreationDate_LTH,
            //documentation (LTH) = Documentation_LTH
            [FieldEnum(FieldType.String)]
            Documentation_LTH,
            //URI (LTH) = URI_LTH
            [FieldEnum(FieldType.String)]
            URI_LTH,
            //source (LTH) = Source_LTH
            [FieldEnum(FieldType.String)]
            Source_LTH,

            //last_run_time (LTH) = LastRunTime_LTH
            [FieldEnum(FieldType.DateTime)]
            LastRunTime_LTH,
            //next_run_time (LTH) = NextRunTime_LTH
            [FieldEnum(FieldType.DateTime)]
            NextRunTime_LTH,
            //last_task_result (LTH) = LastTaskResult_LTH
            [FieldEnum(FieldType.Integer)]
            LastTaskResult_LTH,
            //number_of_missed_runs (LTH) = NumberOfMissedRuns_LTH
            [FieldEnum(FieldType.Integer)]
            NumberOfMissedRuns_LTH,

            //#  status (LTH) = Status_LTH
            [FieldEnum(FieldType.Integer)]
            Status_LTHD,

            //#  Interpret by converting integer to bit string
            //flags (LTH) = Flags_LTH
            [FieldEnum(FieldType.Integer)]
            Flags_LTH,

            //#  Attribute	Values (type) = multiple_instance_policy (LTHD)
            [FieldEnum(FieldType.Integer)]
            MultipleInstancePolicy_LTHD,

            //#  priority (LTHD) = Priority_LTHD
            [FieldEnum(FieldType.Integer)]
            Priority_LTHD,

            //#  restart_interval (LTH) = RestartInterval_LTH
            [FieldEnum(FieldType.String)]
            RestartInterval_LTH,
            //#  restart_count (LTH) = RestartCount_LTH
            [FieldEnum(FieldType.Integer)]
            RestartCount_LTH,
            //#  execution_time_limit (LTH) = ExecutionTimeLimit_LTH
            [FieldEnum(FieldType.String)]
            ExecutionTimeLimit_LTH,
            //#  delete_expired_task_after (LTH) = DeleteExpiredTaskAfter_LTH
            [FieldEnum(FieldType.String)]
            DeleteExpiredTaskAfter_LTH,

            //#  idle_duration (LTH) = IdleDuration_LTH
            [FieldEnum(FieldType.String)]
            IdleDuration_LTH,
            //#  idle_deadline (LTH) = IdleDeadline_LTH
            [FieldEnum(FieldType.String)]
            IdleDeadline_LTH,

            //#  Attribute	Values (type) = logon_type (LTHD)
            [FieldEnum(FieldType.Integer)]
            LogonType_LTHD,
            //#  Attribute	Values (type) = run_level (LTHD)
            [FieldEnum(FieldType.Integer)]
            RunLevel_LTHD,
            //#  Attribute	Values (type) = token_sid_type (LTHD)
            [FieldEnum(FieldType.Integer)]
            TokenSidType_LTHD,

            //#  principal_id (LTH) = PrincipalId_LTH
            [FieldEnum(FieldType.String)]
            PrincipalId_LTH,
            //#  principal_name (LTH) = PrincipalName_LTH
            [FieldEnum(FieldType.String)]
            PrincipalName_LTH,

            //#  user_id (LTH) = UserId_LTH
            [FieldEnum(FieldType.String)]
            UserId_LTH,

            //#  group_id (LTH) = GroupId_LTH
            [FieldEnum(FieldType.String)]
            GroupId_LTH,

            //#  required_privileges (LTH) = RequiredPrivileges_LTH
            [FieldEnum(FieldType.String)]
            RequiredPrivileges_LTH

        }//End: enum Fields


    }
}
