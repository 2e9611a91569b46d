using Alvovio.Diag.Framework;
using System;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    ///  Wrapper class for table "CtuCleanupTbl"
    /// </summary>
    public class CtuCleanupTbl : Table
    {
        /// <summary>
        /// Table name as a const string.
        /// </summary>
        private const string _tableName = "CtuCleanupTbl";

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
            /// Unique CTU cleanup ID 
            /// This uniquely identifies a CTU cleanup item 
            /// in the registry or file system
            /// </summary>
            [FieldEnum(FieldType.AutoInc)]
            Id = 0,

            /// <summary>
            /// CTU Cleanup location 
            /// This indicates the type of location that is being cleaned up
            /// Possible Locations include 
            /// Registry 
            /// FileSystem 
            /// CreatedOn 
            /// WMI 
            /// ScheduledTasks
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.IndexOnly, 50)]
            Location = 1,

            /// <summary>
            /// CTU Cleanup selection 
            /// This indicates the type of selection that is being cleaned up
            /// Possible Selections include 
            /// LoadAppInit_DLLs 
            /// Persistent_TTY 
            /// Startup TTY 
            /// Job TTY 
            /// etc 
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.IndexOnly, 50)]
            Selection = 2,

            /// <summary>
            /// CTU Cleanup Path 
            /// This indicates the path that is being cleaned up
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Default, 500)]
            Path = 3,

            /// <summary>
            /// Path size 
            /// This is size of a particular file that is being cleaned up 
            /// </summary>
            [FieldEnum(FieldType.Fixed)]
            Size = 4,

            /// <summary>
            /// CTU Cleanup Error Status
            /// This indicates the error (if any) while executing CTU cleanup                             
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            IsError = 5,

            /// <summary>
            /// CTU Cleanup Warning Status
            /// This indicates the warning (if any) while executing CTU cleanup                     
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            IsWarning = 6,

            /// <summary>
            /// Cleaned up status 
            /// This indicates whether the item was cleaned up (deleted by CTU)                   
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            IsDeleted = 7,

            /// <summary>
            /// Created Timestamp
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            CreatedOn = 8,

            /// <summary>
            /// Modified Timestamp
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            ModifiedOn = 9,
        }

        /// <summary>
        /// Columns referenced in this table.
        /// </summary>
        public CtuCleanupTbl.Fields Columns { get; private set; }

        /// <summary>
        /// Unique CTU cleanup ID 
        /// This uniquely identifies a CTU cleanup item 
        /// in the registry or file system
        /// </summary>
        public static Field Id { get { return new Field(_tableName, CtuCleanupTbl.Fields.Id); } }

        /// <summary>
        /// CTU Cleanup location 
        /// This indicates the type of location that is being cleaned up
        /// Possible Locations include 
        /// Registry 
        /// FileSystem 
        /// CreatedOn 
        /// WMI 
        /// ScheduledTasks
        /// </summary>
        public static Field Location { get { return new Field(_tableName, CtuCleanupTbl.Fields.Location); } }

        /// <summary>
        /// CTU Cleanup selection 
        /// This indicates the type of selection that is being cleaned up
        /// Possible Selections include 
        /// LoadAppInit_DLLs 
        /// Persistent_TTY 
        /// Startup TTY 
        /// Job TTY 
        /// etc 
        /// </summary>
        public static Field Selection { get { return new Field(_tableName, CtuCleanupTbl.Fields.Selection); } }

        /// <summary>
        /// CTU Cleanup Path 
        /// This indicates the path that is being cleaned up
        /// </summary>
        public static Field Path { get { return new Field(_tableName, CtuCleanupTbl.Fields.Path); } }

        /// <summary>
        /// Path size 
        /// This is size of a particular file that is being cleaned up 
        /// </summary>
        public static Field Size { get { return new Field(_tableName, CtuCleanupTbl.Fields.Size); } }

        /// <summary>
        /// CTU Cleanup Error Status
        /// This indicates the error (if any) while executing CTU cleanup                             
        /// </summary>
        public static Field IsError { get { return new Field(_tableName, CtuCleanupTbl.Fields.IsError); } }

        /// <summary>
        /// CTU Cleanup Warning Status
        /// This indicates the warning (if any) while executing CTU cleanup                     
        /// </summary>
        public static Field IsWarning { get { return new Field(_tableName, CtuCleanupTbl.Fields.IsWarning); } }

        /// <summary>
        /// Cleaned up status 
        /// This indicates whether the item was cleaned up (deleted by CTU)                   
        /// </summary>
        public static Field IsDeleted { get { return new Field(_tableName, CtuCleanupTbl.Fields.IsDeleted); } }

        /// <summary>
        /// Created Timestamp
        /// </summary>
        public static Field CreatedOn { get { return new Field(_tableName, CtuCleanupTbl.Fields.CreatedOn); } }

        /// <summary>
        /// Modified Timestamp
        /// </summary>
        public static Field ModifiedOn { get { return new Field(_tableName, CtuCleanupTbl.Fields.ModifiedOn); } }

    }
}
