/*
 * Describes a table of scheduled-task trigger rows: its name, a column enumeration in which each
 * member's FieldEnum attribute sets its storage type, and static accessors that turn each column
 * into a Field. The name constant is the single value behind both ToString and every Field the
 * accessors build, so the table name is defined in one place. For example,
 * ScheduledTaskTriggers.Enabled_LTH yields a Field tied to this table and the Enabled_LTH member,
 * which its attribute marks as Bool.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /**
     * Scheduled task trigger data
     * 
     * https://msdn.microsoft.com/en-us/library/windows/desktop/aa381951%28v=vs.85%299.aspx
     */
    public class ScheduledTaskTriggers : Table
    {
        /// <summary>
        /// Passed as the table name to every Field built below and returned by ToString.
        /// </summary>
        private const string _tableName = "ScheduledTaskTriggers";

        /// <summary>
        /// Static and marked new, so the table name can be read from the type without an instance;
        /// it hides the inherited ToString rather than overriding it, so a call through a
        /// base-class reference still reaches the inherited implementation.
        /// </summary>
        public new static string ToString()
        {
            return _tableName;
        }

        public Fields Columns { get; private set; }

        /// <summary>
        /// Each accessor builds a new Field on every read, pairing this table's name with the
        /// Fields member of the same name. For example, reading TriggerType_LTHD gives a Field for
        /// this table and member TriggerType_LTHD, which its attribute marks Integer.
        /// </summary>
        public static Field TaskPath_LTH { get { return new Field(_tableName, Fields.TaskPath_LTH); } }
        public static Field TriggerId_LTH { get { return new Field(_tableName, Fields.TriggerId_LTH); } }
        public static Field TriggerType_LTHD { get { return new Field(_tableName, Fields.TriggerType_LTHD); } }
        public static Field ExecutionTimeLimit_LTH { get { return new Field(_tableName, Fields.ExecutionTimeLimit_LTH); } }
        /// <summary>
        /// StartBoundary and EndBoundary are DateTime columns according to their attributes, while
        /// ExecutionTimeLimit above is stored as String.
        /// </summary>
        public static Field StartBoundary_LTH { get { return new Field(_tableName, Fields.StartBoundary_LTH); } }
        public static Field EndBoundary_LTH { get { return new Field(_tableName, Fields.EndBoundary_LTH); } }
        public static Field Enabled_LTH { get { return new Field(_tableName, Fields.Enabled_LTH); } }
        /// <summary>
        /// The two repetition values are String columns, and StopAtDurationEnd is Bool.
        /// </summary>
        public static Field RepetitionInterval_LTH { get { return new Field(_tableName, Fields.RepetitionInterval_LTH); } }
        public static Field RepetitionDuration_LTH { get { return new Field(_tableName, Fields.RepetitionDuration_LTH); } }
        public static Field StopAtDurationEnd_LTH { get { return new Field(_tableName, Fields.StopAtDurationEnd_LTH); } }
        public static Field Delay_LTH { get { return new Field(_tableName, Fields.Delay_LTH); } }
        public static Field UserId_LTH { get { return new Field(_tableName, Fields.UserId_LTH); } }
        /// <summary>
        /// Interval and the which_days, which_weeks and which_months columns are Integer;
        /// RunOnLastOfMonth is Bool.
        /// </summary>
        public static Field Interval_LTH { get { return new Field(_tableName, Fields.Interval_LTH); } }
        public static Field WhichDays_LTH { get { return new Field(_tableName, Fields.WhichDays_LTH); } }
        public static Field WhichWeeks_LTH { get { return new Field(_tableName, Fields.WhichWeeks_LTH); } }
        public static Field WhichMonths_LTH { get { return new Field(_tableName, Fields.WhichMonths_LTH); } }
        public static Field RunOnLastOfMonth_LTH { get { return new Field(_tableName, Fields.RunOnLastOfMonth_LTH); } }
        public static Field StateChange_LTH { get { return new Field(_tableName, Fields.StateChange_LTH); } }
        public static Field Subscription_LTH { get { return new Field(_tableName, Fields.Subscription_LTH); } }
        /// <summary>
        /// This is the last of twenty accessors, one per Fields member. Adding a column needs both
        /// a new enum member with its FieldEnum attribute and a matching accessor here.
        /// </summary>
        public static Field ValueQueries_LTH { get { return new Field(_tableName, Fields.ValueQueries_LTH); } }

        /**
         * Enumeration of the table columns
         */
        public enum Fields
        {
            //#  path (LTH) = TaskPath_LTH
            [FieldEnum(FieldType.String)]
            TaskPath_LTH,

            //#  trigger_id (LTH) = TriggerId_LTH
            [FieldEnum(FieldType.String)]
            TriggerId_LTH,
            //#  Attribute	Values (type) = trigger_type (LTHD)
            [FieldEnum(FieldType.Integer)]
            TriggerType_LTHD,
            //execution_time_limit (LTH) = ExecutionTimeLimit_LTH
            [FieldEnum(FieldType.String)]
            ExecutionTimeLimit_LTH,
            //start_boundary (LTH) = StartBoundary_LTH
            [FieldEnum(FieldType.DateTime)]
            StartBoundary_LTH,
            //end_boundary (LTH) = EndBoundary_LTH
            [FieldEnum(FieldType.DateTime)]
            EndBoundary_LTH,
            //enabled (LTH) = Enabled_LTH
            [FieldEnum(FieldType.Bool)]
            Enabled_LTH,

            //#  repetition_interval (LTH) = RepetitionInterval_LTH
            [FieldEnum(FieldType.String)]
            RepetitionInterval_LTH,
            //#  repetition_duration (LTH) = RepetitionDuration_LTH
            [FieldEnum(FieldType.String)]
            RepetitionDuration_LTH,
            //#  stop_at_duration_end (LTH) = StopAtDurationEnd_LTH
            [FieldEnum(FieldType.Bool)]
            StopAtDurationEnd_LTH,

            //#  delay (LTH) = Delay_LTH
            [FieldEnum(FieldType.String)]
            Delay_LTH,
            //#  user_id (LTH) = UserId_LTH
            [FieldEnum(FieldType.String)]
            UserId_LTH,

            //#  interval (LTH) = Interval_LTH
            [FieldEnum(FieldType.Integer)]
            Interval_LTH,
            //#  which_days (LTH) = WhichDays_LTH
            [FieldEnum(FieldType.Integer)]
            WhichDays_LTH,
            //#  which_weeks (LTH) = WhichWeeks_LTH
            [FieldEnum(FieldType.Integer)]
            WhichWeeks_LTH,
            //#  which_months (LTH) = WhichMonths_LTH
            [FieldEnum(FieldType.Integer)]
            WhichMonths_LTH,
            //#  run_on_last_of_month (LTH) = RunOnLastOfMonth_LTH
            [FieldEnum(FieldType.Bool)]
            RunOnLastOfMonth_LTH,

            //#  Attribute	Values (type) = state_change (LTHD)
            [FieldEnum(FieldType.Integer)]
            StateChange_LTH,

            //#  Session subscription (LTH) = Subscription_LTH
            [FieldEnum(FieldType.String)]
            Subscription_LTH,

            //#  Value query (LTH) = ValueQueries_LTH
            [FieldEnum(FieldType.String)]
            ValueQueries_LTH

        }//End: enum Fields


    }
}
