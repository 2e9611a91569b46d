using Alvovio.Diag.Framework;
using System;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    ///  Wrapper class for table "CtuStartupTbl"
    /// </summary>
    public class CtuStartupTbl : Table
    {
        /// <summary>
        /// Table name as a const string.
        /// </summary>
        private const string _tableName = "CtuStartupTbl";

        /// <summary>
        /// Table name returned as a string.
        /// </summary>
        public static new string ToString() { return _tableName; }

        /// <summary>
        /// Enumeration of the table's column indices.
        /// </summary>
        public enum Fields : int
        {
            /// <summary>
            /// Unique Id for CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.AutoInc)]
            Id = 0,

            /// <summary>
            /// InitialStatus Enum for CTU Startup Item
            /// Status upon initial ingest. Once set, should no longer change except 
            /// in the case of new ingest cycle of same USN.
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            InitialStatus = 1,

            /// <summary>
            /// CurrentStatus Enum for CTU Startup Item
            /// Only change to current status should come from CTU.
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            CurrentStatus = 2,

            /// <summary>
            /// Program Name for CTU Startup Item
            /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.IndexOnly, 50)]
            ProgramName = 3,

            /// <summary>
            /// Publisher for CTU Startup Item
            /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Default, 50)]
            Publisher = 4,

            /// <summary>
            /// FileName for CTU Startup Item
            /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.IndexOnly, 500)]
            FileName = 5,

            /// <summary>
            /// StartupType Enum for CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            StartupType = 6,

            /// <summary>
            /// Specific Location (path) for CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Path = 7,

            /// <summary>
            /// Boolean to determine if there was an error with the CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            IsError = 8,

            /// <summary>
            /// String containing the error message if there was an error with the CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.Text)]
            ErrorMessage = 9,

            /// <summary>
            /// Created Timestamp
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            CreatedOn = 10,

            /// <summary>
            /// Modified Timestamp
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            ModifiedOn = 11,

            /// <summary>
            /// isCorrupt
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            IsCorrupt = 12,

            /// <summary>
            /// Program Description for CTU Startup Item
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Default, 500)]
            ProgramDescription = 13
        }

        /// <summary>
        /// Columns referenced in this table.
        /// </summary>
        public CtuStartupTbl.Fields Columns { get; private set; }

        /// <summary>
        /// Unique Id for CTU Startup Item
        /// </summary>
        public static Field Id { get { return new Field(_tableName, CtuStartupTbl.Fields.Id); } }

        /// <summary>
        /// InitialStatus Enum for CTU Startup Item
        /// Status upon initial ingest. Once set, should no longer change except 
        /// in the case of new ingest cycle of same USN.
        /// </summary>
        public static Field InitialStatus { get { return new Field(_tableName, CtuStartupTbl.Fields.InitialStatus); } }

        /// <summary>
        /// CurrentStatus Enum for CTU Startup Item
        /// Only change to current status should come from CTU.
        /// </summary>
        public static Field CurrentStatus { get { return new Field(_tableName, CtuStartupTbl.Fields.CurrentStatus); } }

        /// <summary>
        /// Program Name for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        public static Field ProgramName { get { return new Field(_tableName, CtuStartupTbl.Fields.ProgramName); } }

        /// <summary>
        /// Publisher for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        public static Field Publisher { get { return new Field(_tableName, CtuStartupTbl.Fields.Publisher); } }

        /// <summary>
        /// FileName for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        public static Field FileName { get { return new Field(_tableName, CtuStartupTbl.Fields.FileName); } }

        /// <summary>
        /// StartupType Enum for CTU Startup Item
        /// </summary>
        public static Field StartupType { get { return new Field(_tableName, CtuStartupTbl.Fields.StartupType); } }

        /// <summary>
        /// Specific Location (path) for CTU Startup Item
        /// </summary>
        public static Field Path { get { return new Field(_tableName, CtuStartupTbl.Fields.Path); } }

        /// <summary>
        /// Boolean to determine if there was an error with the CTU Startup Item
        /// </summary>
        public static Field IsError { get { return new Field(_tableName, CtuStartupTbl.Fields.IsError); } }

        /// <summary>
        /// String containing the error message if there was an error with the CTU Startup Item
        /// </summary>
        public static Field ErrorMessage { get { return new Field(_tableName, CtuStartupTbl.Fields.ErrorMessage); } }

        /// <summary>
        /// Created Timestamp
        /// </summary>
        public static Field CreatedOn { get { return new Field(_tableName, CtuStartupTbl.Fields.CreatedOn); } }

        /// <summary>
        /// Modified Timestamp
        /// </summary>
        public static Field ModifiedOn { get { return new Field(_tableName, CtuStartupTbl.Fields.ModifiedOn); } }

    }
}
