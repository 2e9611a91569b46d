/*
 * Describes the table of agent tasks by its name and typed columns. Each task records its name,
 * id, output, status, whether it was uploaded, and when it was created and last changed.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table AgentTaskTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class AgentTaskTbl : Table
    {
        private const string _tableName = "AgentTaskTbl";

        /// <summary>
        /// Declared static and new, this hides object.ToString and gives the table name without
        /// needing an instance.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Every access builds a new Field that pairs the table name with the column, for use in
        /// queries.
        /// </summary>
        public static Field TaskName { get { return new Field(_tableName, Fields.TaskName); } }
        public static Field IsUploaded { get { return new Field(_tableName, Fields.IsUploaded); } }
        public static Field TaskId { get { return new Field(_tableName, Fields.TaskId); } }
        public static Field TaskOutput { get { return new Field(_tableName, Fields.TaskOutput); } }
        public static Field TaskStatus { get { return new Field(_tableName, Fields.TaskStatus); } }
        public static Field CreatedOn { get { return new Field(_tableName, Fields.CreatedOn); } }
        public static Field ModifiedOn { get { return new Field(_tableName, Fields.ModifiedOn); } }

        /// <summary>
        /// The FieldEnum attribute fixes each column's storage type. TaskId is stored as a big
        /// integer and IsUploaded as a boolean.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            TaskName,
            [FieldEnum(FieldType.Boolean)]
            IsUploaded,
            [FieldEnum(FieldType.BigInteger)]
            TaskId,
            [FieldEnum(FieldType.String)]
            TaskOutput,
            [FieldEnum(FieldType.String)]
            TaskStatus,
            [FieldEnum(FieldType.DateTime)]
            CreatedOn,
            [FieldEnum(FieldType.DateTime)]
            ModifiedOn,
        }
    }
}
