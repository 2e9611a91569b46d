/*
 * Holds the table of system services and its row type, Service. ServiceTbl gives the table name,
 * enums for status, service type, start mode and launch protection, and a Field accessor per
 * column. Service binds its properties to those columns, with status, type and start mode each
 * bound to an Integer column and a String _LTHD column. Service.Lookup finds a row by name,
 * folding case on both sides of the comparison.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table ServiceTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class ServiceTbl : Table
    {
        private const string _tableName = "ServiceTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Service state as Windows numbers it (SERVICE_RUNNING is 4); 0 when not known.
        /// </summary>
        public enum ServiceStatus
        {
            /// <summary>
            /// Windows state numbers other than 0 and 4 have no name here, so casting one gives a
            /// bare number.
            /// </summary>
            _Unknown = 0,
            Running = 4,
            /// <summary>
            /// An alias with the same value, 4; which of the two names a value of 4 prints as is
            /// not defined by the enum.
            /// </summary>
            SERVICE_RUNNING = Running,
        }

        public enum ServiceTypeBasic
        {
            /// <summary>
            /// Driver, at 0, is the only member, so any other ServiceTypeI number read back has no
            /// name.
            /// </summary>
            Driver,
        }

        public enum LaunchProtectedType
        {
            /// <summary>
            /// Unknown, at 0, is the only member and the value of an unset LaunchProtected.
            /// </summary>
            Unknown,
        }

        /// <summary>
        /// Start type as Windows numbers it (SERVICE_BOOT_START is 0); _Invalid when not read.
        /// </summary>
        public enum ServiceStartMode
        {
            /// <summary>
            /// Set to -1 so it differs from every start mode; the rest count up from 0: BootStart
            /// 0, SystemStart 1, AutoStart 2, DemandStart 3, Disabled 4.
            /// </summary>
            _Invalid = -1,
            BootStart,
            SystemStart,
            AutoStart,
            DemandStart,
            Disabled,
        }

        public static Field ServiceName_LTH { get { return new Field(_tableName, Fields.ServiceName_LTH); } }
        public static Field DisplayName_LTH { get { return new Field(_tableName, Fields.DisplayName_LTH); } }
        public static Field ServiceTypeI { get { return new Field(_tableName, Fields.ServiceTypeI); } }
        public static Field ServiceType_LTHD { get { return new Field(_tableName, Fields.ServiceType_LTHD); } }
        /// <summary>
        /// StatusI and StartModeI are Integer columns, each bound on Service together with the
        /// String column that follows it.
        /// </summary>
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field StartModeI { get { return new Field(_tableName, Fields.StartModeI); } }
        public static Field StartMode_LTHD { get { return new Field(_tableName, Fields.StartMode_LTHD); } }
        public static Field ExitCode_LTH { get { return new Field(_tableName, Fields.ExitCode_LTH); } }
        public static Field LogonAs_LTH { get { return new Field(_tableName, Fields.LogonAs_LTH); } }
        public static Field LaunchProtectedI { get { return new Field(_tableName, Fields.LaunchProtectedI); } }
        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            ServiceName_LTH,
            [FieldEnum(FieldType.String)]
            DisplayName_LTH,
            [FieldEnum(FieldType.Integer)]
            ServiceTypeI,
            [FieldEnum(FieldType.String)]
            ServiceType_LTHD,
            [FieldEnum(FieldType.Integer)]
            StatusI,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            [FieldEnum(FieldType.Integer)]
            StartModeI,
            [FieldEnum(FieldType.String)]
            StartMode_LTHD,
            [FieldEnum(FieldType.Integer)]
            ExitCode_LTH,
            [FieldEnum(FieldType.String)]
            LogonAs_LTH,
            [FieldEnum(FieldType.Integer)]
            LaunchProtectedI,
            /// <summary>
            /// With ServiceName_LTH, the only indexed column; it is also the only BigInteger.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
        }
    }

    /// <summary>
    /// A service of the system as the collectors store it in ServiceTbl.
    /// </summary>
    public class Service : TableRow<Service, ServiceTbl>
    {
        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.ServiceName_LTH)]
        public string ServiceName { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.DisplayName_LTH)]
        public string DisplayName { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.ServiceTypeI, ServiceTbl.Fields.ServiceType_LTHD)]
        public ServiceTbl.ServiceTypeBasic ServiceTypeBasic { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.StatusI, ServiceTbl.Fields.Status_LTHD)]
        public ServiceTbl.ServiceStatus ServiceStatus { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.StartModeI, ServiceTbl.Fields.StartMode_LTHD)]
        public ServiceTbl.ServiceStartMode ServiceStartMode { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.ExitCode_LTH)]
        public int ExitCode { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.LogonAs_LTH)]
        public string LogonAs { get; set; }

        /// <summary>
        /// Bound to LaunchProtectedI alone, with no String column, unlike status, type and start
        /// mode.
        /// </summary>
        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.LaunchProtectedI)]
        public ServiceTbl.LaunchProtectedType LaunchProtected { get; set; }

        [FieldProperty(typeof(ServiceTbl), ServiceTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        /// <summary>
        /// The service of this name (any case); throws FieldNotFound when there is none.
        /// </summary>
        public static Service Lookup(Db db, string serviceName)
        {
            // Lowers both sides: the column by building lower(...) around the field's string form,
            // the argument with ToLowerInvariant, so "Abc" and "abc" find the same row. A null
            // name becomes empty first, so it matches only a row whose name is empty.
            return Lookup(db, new SqlWhere().And("lower(" + ServiceTbl.ServiceName_LTH + ")", SqlWhere.Operator.Equal, (serviceName ?? string.Empty).ToLowerInvariant()));
        }
    }
}
