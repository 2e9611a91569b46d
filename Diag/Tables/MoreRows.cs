/*
 * Row classes for the report's tables. Each mapped property carries a FieldProperty attribute
 * naming the table type and one or two of its Fields, and the TableRow base reads and writes rows
 * through those attributes. A collector fills an object and calls Write, and most classes add no
 * logic of their own. SmrFile, SmrSideEffect and SmrLpService are linked by row ids: a side effect
 * points at its file's RowId. SelsarexCleanupItem and AgentTask add Save, which looks a row up by
 * its key column and then either inserts a row or updates the other columns. Properties without
 * the attribute, such as the Long twins of hex columns, exist only in memory and never reach the
 * database.
 */
using System;
using Alvovio.Diag.Framework;
using ProgramType = Alvovio.Diag.Framework.Win.SMR.ProgramType;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A side effect (registry key or value, file) of a file the threat scan found, by the
    /// SmrFileTbl row of that file.
    /// </summary>
    public class SmrSideEffect : TableRow<SmrSideEffect, SmrSideEffectTbl>
    {
        /// <summary>
        /// Holds the RowId of the SmrFile this side effect belongs to. The LookupList overload
        /// below filters on this column, so a side effect written with the wrong id will not be
        /// listed under its file.
        /// </summary>
        [FieldProperty(typeof(SmrSideEffectTbl), SmrSideEffectTbl.Fields.SmrFileRowIdFK)]
        public long SmrFileRowId { get; set; }

        [FieldProperty(typeof(SmrSideEffectTbl), SmrSideEffectTbl.Fields.Target)]
        public string Target { get; set; }

        [FieldProperty(typeof(SmrSideEffectTbl), SmrSideEffectTbl.Fields.SmrSideEffect)]
        public string SideEffect { get; set; }

        /// <summary>
        /// C# drops the implicit parameterless constructor once another constructor is declared.
        /// This one keeps `new SmrSideEffect()` and object initializers working next to the value
        /// constructor.
        /// </summary>
        public SmrSideEffect()
        {
        }

        /// <summary>
        /// The type argument is stored in the SideEffect column, not in a column named Type. Pass
        /// the side-effect kind here and the affected key, value or file path as target.
        /// </summary>
        public SmrSideEffect(long smrFileRowId, string target, string type)
        {
            SmrFileRowId = smrFileRowId;
            Target = target;
            SideEffect = type;
        }

        /// <summary>
        /// The side effects of one SmrFileTbl row.
        /// </summary>
        public static System.Collections.Generic.List<SmrSideEffect> LookupList(Db db, long smrFileRowId)
        {
            // Builds an equality filter on the foreign key and hands it to the base LookupList
            // that takes a SqlWhere. With smrFileRowId 42, this returns the rows whose
            // SmrFileRowIdFK is 42.
            return LookupList(db, new SqlWhere().And(SmrSideEffectTbl.SmrFileRowIdFK, SqlWhere.Operator.Equal, smrFileRowId));
        }
    }

    /// <summary>
    /// A service load point and the SmrLpFileTbl file it starts.
    /// </summary>
    public class SmrLpService : TableRow<SmrLpService, SmrLpServiceTbl>
    {
        /// <summary>
        /// Row id of the SmrLpFileTbl file this service starts. Set it from that file row before
        /// writing the service so the two stay joined.
        /// </summary>
        [FieldProperty(typeof(SmrLpServiceTbl), SmrLpServiceTbl.Fields.LpFileIdFK)]
        public long LpFileId { get; set; }

        [FieldProperty(typeof(SmrLpServiceTbl), SmrLpServiceTbl.Fields.KeyName_LTH)]
        public string KeyName { get; set; }

        [FieldProperty(typeof(SmrLpServiceTbl), SmrLpServiceTbl.Fields.ImagePath_LTH)]
        public string ImagePath { get; set; }

        public SmrLpService()
        {
        }

        /// <summary>
        /// Fills every mapped column, so the service can be written as soon as it is built.
        /// </summary>
        public SmrLpService(long lpFileId, string keyName, string imagePath)
        {
            LpFileId = lpFileId;
            KeyName = keyName;
            ImagePath = imagePath;
        }
    }

    /// <summary>
    /// A file (or registry item) the threat scan reports, with its hashes and version info.
    /// </summary>
    public class SmrFile : TableRow<SmrFile, SmrFileTbl>
    {
        /// <summary>
        /// The value SmrSideEffect.SmrFileRowId refers to. Read it after the file row has been
        /// written and before its side effects are created.
        /// </summary>
        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.RowId)]
        public long RowId { get; set; }

        /// <summary>
        /// Row id of the collected file this scan entry is about, and the only id the constructor
        /// takes besides the program type.
        /// </summary>
        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.Name)]
        public string Name { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.StatusI, SmrFileTbl.Fields.Status_LTHD)]
        public SmrLpFileTbl.StatusType Status { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrTarget)]
        public string SmrTarget { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrType)]
        public ProgramType SmrType { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrReason)]
        public string SmrReason { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrDisposition)]
        public string SmrDisposition { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrRecommendedAction)]
        public string SmrRecommendedAction { get; set; }

        /// <summary>
        /// Both hashes are kept as text exactly as given, with no conversion or case change here.
        /// </summary>
        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrMD5)]
        public string SmrMD5 { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.SmrSHA256)]
        public string SmrSHA256 { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.FileCompany_LTH)]
        public string FileCompany { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.FileProduct_LTH)]
        public string FileProduct { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.FileVersion_LTH)]
        public string FileVersion { get; set; }

        [FieldProperty(typeof(SmrFileTbl), SmrFileTbl.Fields.VIDs)]
        public string VIDs { get; set; }

        public SmrFile()
        {
        }

        /// <summary>
        /// Sets only FileId and SmrType. Name, status, hashes, version info and the other columns
        /// keep their defaults (null for strings) until the caller sets them before Write.
        /// </summary>
        public SmrFile(long fileId, ProgramType type)
        {
            FileId = fileId;
            SmrType = type;
        }
    }

    /// <summary>
    /// Extended data of one drive, keyed by the DriveUID text. The large counts are stored as hex
    /// text in the _LTH columns.
    /// </summary>
    public class FSDriveExtInfo : TableRow<FSDriveExtInfo, FSDriveExtInfoTbl>
    {
        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.DriveUID_LTH)]
        public string DriveUID { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.CreateTime_LTH)]
        public DateTime CreateTime { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.UserSpaceHex_LTH)]
        public string UserSpaceHex { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.TotalSpaceHex_LTH)]
        public string TotalSpaceHex { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.TotalDriveSizeHex_LTH)]
        public string TotalDriveSizeHex { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.DriveSerialNumberHex_LTH)]
        public string DriveSerialNumberHex { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.IndexingOn_LTH)]
        public bool IndexingOn { get; set; }

        [FieldProperty(typeof(FSDriveExtInfoTbl), FSDriveExtInfoTbl.Fields.FileSystemFlags_LTH)]
        public string FileSystemFlags { get; set; }

        // The numbers the hex columns are made from; not stored themselves.
        public long UserSpaceLong { get; set; }
        /// <summary>
        /// The caller fills these and the matching Hex strings. Nothing in this class derives one
        /// from the other, so the two can drift apart if only one is set.
        /// </summary>
        public long TotalSpaceLong { get; set; }
        public long TotalDriveSizeLong { get; set; }
        public long DriveSerialNumberLong { get; set; }
    }

    /// <summary>
    /// NTFS geometry of one drive, keyed by DriveUID like FSDriveExtInfo, so rows of both tables
    /// for the same drive share that key.
    /// </summary>
    public class FSDriveGeometry : TableRow<FSDriveGeometry, FSDriveGeometryTbl>
    {
        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.DriveUID_LTH)]
        public string DriveUID { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.NTFSVolSerialNumHex_LTH)]
        public string NTFSVolSerialNumHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.NTFSVersion_LTH)]
        public string NTFSVersion { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.NumOfSectorsHex_LTH)]
        public string NumOfSectorsHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.TotalClustersHex_LTH)]
        public string TotalClustersHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.FreeClustersHex_LTH)]
        public string FreeClustersHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.TotalReservedHex_LTH)]
        public string TotalReservedHex { get; set; }

        /// <summary>
        /// Unlike the Hex columns, the byte and cluster sizes are stored directly as numbers.
        /// </summary>
        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.BytesPerSector_LTH)]
        public long BytesPerSector { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.BytesPerCluster_LTH)]
        public long BytesPerCluster { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.BytesPerFileRecordSegment_LTH)]
        public long BytesPerFileRecordSegment { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.ClustersPerFileRecordSegment_LTH)]
        public long ClustersPerFileRecordSegment { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.MFTValueDataLengthHex_LTH)]
        public string MFTValueDataLengthHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.MFTStartLcnHex_LTH)]
        public string MFTStartLcnHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.MFT2StartLcnHex_LTH)]
        public string MFT2StartLcnHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.MFTZoneStartHex_LTH)]
        public string MFTZoneStartHex { get; set; }

        [FieldProperty(typeof(FSDriveGeometryTbl), FSDriveGeometryTbl.Fields.MFTZoneStopHex_LTH)]
        public string MFTZoneStopHex { get; set; }

        // The numbers the hex columns are made from; not stored themselves.
        public long NTFSVolSerialNumLong { get; set; }
        /// <summary>
        /// In-memory companions of the Hex columns above. They are not written, so a row read back
        /// has them at 0.
        /// </summary>
        public long NumOfSectorsLong { get; set; }
        public long TotalClustersLong { get; set; }
        public long FreeClustersLong { get; set; }
        public long TotalReservedLong { get; set; }
        public long MFTValueDataLengthLong { get; set; }
        public long MFTStartLcnLong { get; set; }
        public long MFT2StartLcnLong { get; set; }
        public long MFTZoneStartLong { get; set; }
        public long MFTZoneStopLong { get; set; }
    }

    /// <summary>
    /// A file or folder the cleanup tool deletes, and how that went.
    /// </summary>
    public class SelsarexCleanupItem : TableRow<SelsarexCleanupItem, SelsarexCleanupTbl>
    {
        /// <summary>
        /// The key Save matches on. Two items with the same path text share one row.
        /// </summary>
        [FieldProperty(typeof(SelsarexCleanupTbl), SelsarexCleanupTbl.Fields.Path)]
        public string Path { get; set; }

        /// <summary>
        /// SelsarexDeletionStatus carries implicit values 0 to 3, so inserting a member there
        /// changes what stored numbers mean.
        /// </summary>
        [FieldProperty(typeof(SelsarexCleanupTbl), SelsarexCleanupTbl.Fields.Status)]
        public SelsarexDeletionStatus Status { get; set; }

        [FieldProperty(typeof(SelsarexCleanupTbl), SelsarexCleanupTbl.Fields.Type)]
        public SelsarexItemType Type { get; set; }

        [FieldProperty(typeof(SelsarexCleanupTbl), SelsarexCleanupTbl.Fields.IsMarkedForDeletion)]
        public bool IsMarkedForDeletion { get; set; }

        [FieldProperty(typeof(SelsarexCleanupTbl), SelsarexCleanupTbl.Fields.ModifiedOn)]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// Updates the row of this path, or adds one when there is none.
        /// </summary>
        public void Save(Db db)
        {
            // Save runs one Lookup with an equality filter on Path. When no row matches, Write
            // inserts every column. Otherwise Update rewrites Status, Type, IsMarkedForDeletion
            // and ModifiedOn through the same filter, and Path stays as it is. For example, saving
            // "C:\x" as Failed and then as Deleted leaves one row for that path, with status
            // Deleted.
            var where = new SqlWhere().And(SelsarexCleanupTbl.Path, SqlWhere.Operator.Equal, Path);
            if (Lookup(db, where, null) == null)
                Write(db);
            else
                Update(db, new System.Collections.Generic.List<Field> { SelsarexCleanupTbl.Status, SelsarexCleanupTbl.Type, SelsarexCleanupTbl.IsMarkedForDeletion, SelsarexCleanupTbl.ModifiedOn }, where);
        }
    }

    /// <summary>
    /// A task the agent tools ran, with its output and whether it was uploaded.
    /// </summary>
    public class AgentTask : TableRow<AgentTask, AgentTaskTbl>
    {
        /// <summary>
        /// The key AgentTask.Save matches on. It is left out of the update list so the matched row
        /// keeps its id.
        /// </summary>
        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.TaskId)]
        public long TaskId { get; set; }

        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.TaskName)]
        public string Name { get; set; }

        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.TaskOutput)]
        public string Output { get; set; }

        /// <summary>
        /// TaskStatus aliases Completed and Success share the value of Succeeded, and Error and
        /// Failure that of Failed, so a row cannot tell which name was used when it was stored.
        /// </summary>
        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.TaskStatus)]
        public TaskStatus Status { get; set; }

        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.IsUploaded)]
        public bool IsUploaded { get; set; }

        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.CreatedOn)]
        public DateTime CreatedOn { get; set; }

        [FieldProperty(typeof(AgentTaskTbl), AgentTaskTbl.Fields.ModifiedOn)]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// Updates the row of this task id, or adds one when there is none.
        /// </summary>
        public void Save(Db db)
        {
            // Same pattern as SelsarexCleanupItem.Save, keyed by TaskId. The update list includes
            // CreatedOn, so an update replaces the stored creation time with this object's value.
            // Carry the original CreatedOn forward when saving a task a second time, or it is
            // lost.
            var where = new SqlWhere().And(AgentTaskTbl.TaskId, SqlWhere.Operator.Equal, TaskId);
            if (Lookup(db, where, null) == null)
                Write(db);
            else
                Update(db, new System.Collections.Generic.List<Field> { AgentTaskTbl.TaskName, AgentTaskTbl.TaskOutput, AgentTaskTbl.TaskStatus, AgentTaskTbl.IsUploaded, AgentTaskTbl.CreatedOn, AgentTaskTbl.ModifiedOn }, where);
        }
    }

    /// <summary>
    /// A group the current user is in.
    /// </summary>
    public class UserGroups : TableRow<UserGroups, UserGroupsTbl>
    {
        /// <summary>
        /// The property name differs from the column: GroupName maps to Group_LTH.
        /// </summary>
        [FieldProperty(typeof(UserGroupsTbl), UserGroupsTbl.Fields.Group_LTH)]
        public string GroupName { get; set; }

        [FieldProperty(typeof(UserGroupsTbl), UserGroupsTbl.Fields.GroupSID_LTH)]
        public string GroupSID { get; set; }

        [FieldProperty(typeof(UserGroupsTbl), UserGroupsTbl.Fields.AccountName_LTH)]
        public string AccountName { get; set; }

        /// <summary>
        /// GroupType maps to the _LTHD column, not an _LTH one.
        /// </summary>
        [FieldProperty(typeof(UserGroupsTbl), UserGroupsTbl.Fields.GroupType_LTHD)]
        public string GroupType { get; set; }
    }

    /// <summary>
    /// A VSS writer as "vssadmin list writers" reports it.
    /// </summary>
    public class VSSWriters : TableRow<VSSWriters, VSSWritersTbl>
    {
        /// <summary>
        /// The state is kept twice, as a number in StateI and as text in StateStr. The caller sets
        /// both. Nothing here keeps them in step.
        /// </summary>
        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.NameH)]
        public string Name { get; set; }

        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.StateI)]
        public int StateI { get; set; }

        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.StateH)]
        public string StateStr { get; set; }

        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.ErrorH)]
        public string ErrorStr { get; set; }

        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.IdH)]
        public string Id { get; set; }

        [FieldProperty(typeof(VSSWritersTbl), VSSWritersTbl.Fields.InstIdH)]
        public string InstId { get; set; }
    }

    /// <summary>
    /// A video controller as WMI's Win32_VideoController gives it.
    /// </summary>
    public class VideoController : TableRow<VideoController, VideoControllerTbl>
    {
        /// <summary>
        /// Every controller value except ErrorCleared is stored as text, including numbers such as
        /// AdapterRAM and the resolutions. Compare them as strings or convert them when reading.
        /// </summary>
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.Name_LTH)]
        public string Name { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.Description_LTH)]
        public string Description { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.PNPDeviceID_LTH)]
        public string PNPDeviceID { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.AdapterCompatibility_LTH)]
        public string AdapterCompatibility { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.AdapterDACType_LTH)]
        public string AdapterDACType { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.AdapterRAM_LTH)]
        public string AdapterRAM { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.Availability_LTH)]
        public string Availability { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.Caption_LTH)]
        public string Caption { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.CurrentHorizontalResolution_LTH)]
        public string CurrentHorizontalResolution { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.CurrentVerticalResolution_LTH)]
        public string CurrentVerticalResolution { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.DeviceID_LTH)]
        public string DeviceID { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.VideoModeDescription_LTH)]
        public string VideoModeDescription { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.VideoProcessor_LTH)]
        public string VideoProcessor { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.InstalledDisplayDrivers_LTH)]
        public string InstalledDisplayDrivers { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.LastErrorCode_LTH)]
        public string LastErrorCode { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.Status_LTH)]
        public string Status { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.StatusInfo_LTH)]
        public string StatusInfo { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.DriverVersion_LTH)]
        public string DriverVersion { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.DriverDate_LTH)]
        public string DriverDate { get; set; }
        /// <summary>
        /// The one bool column of this table.
        /// </summary>
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.ErrorCleared_LTH)]
        public bool ErrorCleared { get; set; }
        [FieldProperty(typeof(VideoControllerTbl), VideoControllerTbl.Fields.ErrorDescription_LTH)]
        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// A restore point as WMI's SystemRestore class gives it.
    /// </summary>
    public class SystemRestore : TableRow<SystemRestore, SystemRestoreTbl>
    {
        [FieldProperty(typeof(SystemRestoreTbl), SystemRestoreTbl.Fields.Description_LTH)]
        public string Description { get; set; }

        /// <summary>
        /// Kept as the text given, not as a DateTime, so sorting by this column is a string sort.
        /// </summary>
        [FieldProperty(typeof(SystemRestoreTbl), SystemRestoreTbl.Fields.CreationTime_LTH)]
        public string CreationTime { get; set; }

        /// <summary>
        /// One enum property mapped to two columns, EventTypeI and EventType_LTH. RestorePointType
        /// below works the same way.
        /// </summary>
        [FieldProperty(typeof(SystemRestoreTbl), SystemRestoreTbl.Fields.EventTypeI, SystemRestoreTbl.Fields.EventType_LTH)]
        public SystemRestoreTbl.EventType EventType { get; set; }

        [FieldProperty(typeof(SystemRestoreTbl), SystemRestoreTbl.Fields.RestorePointTypeI, SystemRestoreTbl.Fields.RestorePointType_LTH)]
        public SystemRestoreTbl.RestorePointType RestorePointType { get; set; }

        [FieldProperty(typeof(SystemRestoreTbl), SystemRestoreTbl.Fields.SequenceNumber_LTH)]
        public int SequenceNumber { get; set; }
    }

    /// <summary>
    /// One shared resource. The share type is stored only as TypeStr text.
    /// </summary>
    public class NetworkShare : TableRow<NetworkShare, NetworkShareTbl>
    {
        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.Type_LTHD)]
        public string TypeStr { get; set; }

        /// <summary>The share type number the type text is made from; not stored itself.</summary>
        public long TypeI { get; set; }

        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.Remark_LTH)]
        public string Remark { get; set; }

        /// <summary>
        /// Current and maximum connection counts are stored as numbers, unlike most text columns
        /// here.
        /// </summary>
        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.Connections_LTH)]
        public long Connections { get; set; }

        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.MaxConnections_LTH)]
        public long MaxConnections { get; set; }

        [FieldProperty(typeof(NetworkShareTbl), NetworkShareTbl.Fields.Path_LTH)]
        public string Path { get; set; }
    }

    /// <summary>
    /// One open network session on this machine. Counts and seconds are stored as numbers.
    /// </summary>
    public class NetworkSession : TableRow<NetworkSession, NetworkSessionTbl>
    {
        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.Computer_LTH)]
        public string Computer { get; set; }

        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.User_LTH)]
        public string User { get; set; }

        /// <summary>
        /// TransportType maps to the Transport_LTH column, and NumIdlSecs below maps to
        /// IdleSecs_LTH.
        /// </summary>
        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.Transport_LTH)]
        public string TransportType { get; set; }

        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.ClientType_LTH)]
        public string ClientType { get; set; }

        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.Opens_LTH)]
        public long NumOpens { get; set; }

        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.ActiveSecs_LTH)]
        public long NumActiveSecs { get; set; }

        [FieldProperty(typeof(NetworkSessionTbl), NetworkSessionTbl.Fields.IdleSecs_LTH)]
        public long NumIdlSecs { get; set; }
    }

    /// <summary>
    /// One performance counter value.
    /// </summary>
    public class PerfMon : TableRow<PerfMon, PerfMonTbl>
    {
        /// <summary>
        /// Object, Instance and Counter together name the counter that was read. Value and TimeSpan
        /// hold its reading as text.
        /// </summary>
        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.Object_LTH)]
        public string Object { get; set; }

        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.Instance_LTH)]
        public string Instance { get; set; }

        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.Counter_LTH)]
        public string Counter { get; set; }

        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.Value_LTH)]
        public string Value { get; set; }

        /// <summary>
        /// Inside PerfMon the simple name TimeSpan means this string property, so code in the class
        /// must write System.TimeSpan to reach the type.
        /// </summary>
        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.TimeSpan_LTH)]
        public string TimeSpan { get; set; }

        [FieldProperty(typeof(PerfMonTbl), PerfMonTbl.Fields.ExplainText_LTH)]
        public string ExplainText { get; set; }

        /// <summary>The machine the counter was read on; not stored.</summary>
        public string Parent { get; set; }
    }

    /// <summary>
    /// A file operation Windows runs at the next restart (PendingFileRenameOperations).
    /// </summary>
    public class PendingUpdates : TableRow<PendingUpdates, PendingUpdatesTbl>
    {
        /// <summary>
        /// Source and Destination hold the paths of one pending operation, and UpdateType says
        /// which kind of operation it is.
        /// </summary>
        [FieldProperty(typeof(PendingUpdatesTbl), PendingUpdatesTbl.Fields.Source_LTH)]
        public string Source { get; set; }

        [FieldProperty(typeof(PendingUpdatesTbl), PendingUpdatesTbl.Fields.Destination_LTH)]
        public string Destination { get; set; }

        [FieldProperty(typeof(PendingUpdatesTbl), PendingUpdatesTbl.Fields.UpdateType_LTH)]
        public string UpdateType { get; set; }

        public PendingUpdates()
        {
        }

        /// <summary>
        /// Fills all three mapped columns in one call, in the order source, destination, type.
        /// </summary>
        public PendingUpdates(string source, string destination, string updateType)
        {
            Source = source;
            Destination = destination;
            UpdateType = updateType;
        }
    }
}
