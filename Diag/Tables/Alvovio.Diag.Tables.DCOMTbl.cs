using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    ///  Wrapper class for table "DCOMTbl"
    /// </summary>
    public class DCOMTbl : Table
    {
        /// <summary>
        /// Table name as a const string.
        /// </summary>
        private const string _tableName = "DCOMTbl";

        /// <summary>
        /// Table name returned as a string.
        /// </summary>
        public static new string ToString() { return _tableName; }

        /// <summary>
        /// Authentication levels of a DCOM application.
        /// </summary>
        public enum AuthLevelType : int
        {
            /// <summary>
            /// These values match the Windows RPC authentication levels, from default through
            /// packet privacy. The number is stored in the numeric AuthenticationLevelI column, and
            /// the DCOM row maps its property to both that column and the text alias
            /// AuthenticationLevel_LTHD. Renumbering or reordering members would change how rows
            /// already in the table are read back, so new levels must be added with new numbers.
            /// </summary>
            Default = 0,
            /// <summary>
            /// No authentication is performed at all.
            /// </summary>
            None = 1,
            /// <summary>
            /// Authentication happens only when the connection is first made.
            /// </summary>
            Connect = 2,
            /// <summary>
            /// Authentication happens at the start of each call.
            /// </summary>
            Call = 3,
            /// <summary>
            /// Every packet received is authenticated as coming from the expected sender.
            /// </summary>
            Packet = 4,
            /// <summary>
            /// On top of packet authentication, data is checked so that it was not modified in
            /// transit.
            /// </summary>
            PacketIntegrity = 5,
            /// <summary>
            /// The strongest level in this set. It adds encryption of each packet's arguments to
            /// the integrity checks, so levels rise numerically from 0 to 6.
            /// </summary>
            PacketPrivacy = 6
        }

        /// <summary>
        /// Enumeration of the table's column indices.
        /// </summary>
        public enum Fields : int
        {
            /// <summary>
            /// A GUID associated with the planned and running states of the service instance.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            AppID_LTH = 0,

            /// <summary>
            /// Acceptable values of types
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            AuthenticationLevelI = 1,

            /// <summary>
            /// Alias to above.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            AuthenticationLevel_LTHD = 2,

            /// <summary>
            /// A short textual description of the object.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Caption_LTH = 3,

            /// <summary>
            /// The name of the COM+ surrogate server being used to load the service.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            CustomSurrogate_LTH = 4,

            /// <summary>
            /// A textual description of the COM+ service.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Description_LTH = 5,

            /// <summary>
            /// Indicates whether lazy activation is in effect, that is, whether the class is 
            /// currently enabled for lazy activation.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            EnableAtStorageActivation_LTH = 6,

            /// <summary>
            /// The name of the COM+ local services.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            LocalService_LTH = 7,

            /// <summary>
            /// Name of the computer on which the application should run.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            RemoteServerName_LTH = 8,

            /// <summary>
            /// Account name in the form DOMAIN\Name under which to run the service, 
            /// or SYSTEM to denote the local system account.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            RunAsUser_LTH = 9,

            /// <summary>
            /// A string that is passed to the binary when it is launched.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            ServiceParameters_LTH = 10,

            /// <summary>
            /// A GUID, also known as the class ID or CLSID, associated with the service.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            SettingID_LTH = 11,

            /// <summary>
            /// A copy of the library COM+ application is in use.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            UseSurrogate_LTH = 12,

            /// <summary>
            /// Launch permissions
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Default, 30)]
            LaunchPermission_LTH = 13,

            /// <summary>
            /// The binary security descriptor for the Access identified by the Name property.
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Default, 30)]
            AccessPermission_LTH = 14
        }

        /// <summary>
        /// Columns referenced in this table.
        /// </summary>
        public DCOMTbl.Fields Columns { get; private set; }

        /// <summary>
        /// A GUID associated with the planned and running states of the service instance.
        /// </summary>
        public static Field AppID_LTH { get { return new Field(_tableName, DCOMTbl.Fields.AppID_LTH); } }

        /// <summary>
        /// Acceptable values of types
        /// </summary>
        public static Field AuthenticationLevelI { get { return new Field(_tableName, DCOMTbl.Fields.AuthenticationLevelI); } }

        /// <summary>
        /// Alias to above.
        /// </summary>
        public static Field AuthenticationLevel_LTHD { get { return new Field(_tableName, DCOMTbl.Fields.AuthenticationLevel_LTHD); } }

        /// <summary>
        /// A short textual description of the object.
        /// </summary>
        public static Field Caption_LTH { get { return new Field(_tableName, DCOMTbl.Fields.Caption_LTH); } }

        /// <summary>
        /// The name of the COM+ surrogate server being used to load the service.
        /// </summary>
        public static Field CustomSurrogate_LTH { get { return new Field(_tableName, DCOMTbl.Fields.CustomSurrogate_LTH); } }

        /// <summary>
        /// A textual description of the COM+ service.
        /// </summary>
        public static Field Description_LTH { get { return new Field(_tableName, DCOMTbl.Fields.Description_LTH); } }

        /// <summary>
        /// Indicates whether lazy activation is in effect, that is, whether the class is 
        /// currently enabled for lazy activation.
        /// </summary>
        public static Field EnableAtStorageActivation_LTH { get { return new Field(_tableName, DCOMTbl.Fields.EnableAtStorageActivation_LTH); } }

        /// <summary>
        /// The name of the COM+ local services.
        /// </summary>
        public static Field LocalService_LTH { get { return new Field(_tableName, DCOMTbl.Fields.LocalService_LTH); } }

        /// <summary>
        /// Name of the computer on which the application should run.
        /// </summary>
        public static Field RemoteServerName_LTH { get { return new Field(_tableName, DCOMTbl.Fields.RemoteServerName_LTH); } }

        /// <summary>
        /// Account name in the form DOMAIN\Name under which to run the service, 
        /// or SYSTEM to denote the local system account.
        /// </summary>
        public static Field RunAsUser_LTH { get { return new Field(_tableName, DCOMTbl.Fields.RunAsUser_LTH); } }

        /// <summary>
        /// A string that is passed to the binary when it is launched.
        /// </summary>
        public static Field ServiceParameters_LTH { get { return new Field(_tableName, DCOMTbl.Fields.ServiceParameters_LTH); } }

        /// <summary>
        /// A GUID, also known as the class ID or CLSID, associated with the service.
        /// </summary>
        public static Field SettingID_LTH { get { return new Field(_tableName, DCOMTbl.Fields.SettingID_LTH); } }

        /// <summary>
        /// A copy of the library COM+ application is in use.
        /// </summary>
        public static Field UseSurrogate_LTH { get { return new Field(_tableName, DCOMTbl.Fields.UseSurrogate_LTH); } }

        /// <summary>
        /// Launch permissions
        /// </summary>
        public static Field LaunchPermission_LTH { get { return new Field(_tableName, DCOMTbl.Fields.LaunchPermission_LTH); } }

        /// <summary>
        /// The binary security descriptor for the Access identified by the Name property.
        /// </summary>
        public static Field AccessPermission_LTH { get { return new Field(_tableName, DCOMTbl.Fields.AccessPermission_LTH); } }

    }
}
