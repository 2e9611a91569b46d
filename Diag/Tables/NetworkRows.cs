/*
 * Defines the row types for the adapter, address, ping and event log tables. Each class derives
 * from TableRow bound to its table, and FieldProperty attributes tie its properties to columns.
 * EventType is tied to two columns, an integer one and a text one. NicIp rows hang under an
 * adapter, and NicIpAddress rows hang under a NicIp row, both by string ids. NicGlobal and
 * EventLogEntry also have constructors that copy values from System.Net and System.Diagnostics
 * objects.
 */
using System;
using System.Net.NetworkInformation;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A network adapter as ScNics writes it to NicTbl.
    /// </summary>
    public class Nic : TableRow<Nic, NicTbl>
    {
        [FieldProperty(typeof(NicTbl), NicTbl.Fields.Id_LTH)]
        public string Id { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.FileDriver_LTH)]
        public string FileDriver { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.Description_LTH)]
        public string Description { get; set; }

        /// <summary>
        /// This enum property is bound to one column only, unlike EventType below; Status likewise
        /// binds only StatusI.
        /// </summary>
        [FieldProperty(typeof(NicTbl), NicTbl.Fields.TypeI_LTH)]
        public NetworkInterfaceType TypeOfNic { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.StatusI)]
        public OperationalStatus Status { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.Mac_LTH)]
        public string Mac { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.DnsSuffix_LTH)]
        public string DnsSuffix { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.IsDynamicDnsEnabled_LTH)]
        public bool IsDynamicDnsEnabled { get; set; }

        [FieldProperty(typeof(NicTbl), NicTbl.Fields.FwProfileType2_LTH)]
        public int FwProfileType2 { get; set; }
    }

    /// <summary>
    /// An address of an adapter (its IP, gateway, DNS, DHCP or WINS server) in NicIpTbl.
    /// </summary>
    public class NicIp : TableRow<NicIp, NicIpTbl>
    {
        [FieldProperty(typeof(NicIpTbl), NicIpTbl.Fields.IdFK_LTH)]
        public string NicId { get; set; }

        /// <summary>
        /// Type tells which of the adapter's addresses this row holds, so one adapter can have
        /// several NicIp rows.
        /// </summary>
        [FieldProperty(typeof(NicIpTbl), NicIpTbl.Fields.TypeI)]
        public NicIpTbl.Type Type { get; set; }

        [FieldProperty(typeof(NicIpTbl), NicIpTbl.Fields.Address_LTH)]
        public string Address { get; set; }

        /// <summary>
        /// The address family is kept as a string, not as a number.
        /// </summary>
        [FieldProperty(typeof(NicIpTbl), NicIpTbl.Fields.AddressFamily_LTH)]
        public string AddressFamily { get; set; }
    }

    /// <summary>
    /// The unicast address details of a NicIp row, in NicIpAddressTbl.
    /// </summary>
    public class NicIpAddress : TableRow<NicIpAddress, NicIpAddressTbl>
    {
        [FieldProperty(typeof(NicIpAddressTbl), NicIpAddressTbl.Fields.Id_LTH)]
        public string Id { get; set; }

        /// <summary>
        /// Links this detail row to its NicIp row by a string id.
        /// </summary>
        [FieldProperty(typeof(NicIpAddressTbl), NicIpAddressTbl.Fields.NicIpIdFK_LTH)]
        public string NicIpId { get; set; }

        [FieldProperty(typeof(NicIpAddressTbl), NicIpAddressTbl.Fields.IPv4Mask_LTH)]
        public string IPv4Mask { get; set; }

        /// <summary>
        /// A plain DateTime, so a row with no lease date holds DateTime.MinValue unless a writer
        /// sets one.
        /// </summary>
        [FieldProperty(typeof(NicIpAddressTbl), NicIpAddressTbl.Fields.DhcpLeaseDate_LTH)]
        public DateTime DhcpLeaseDate { get; set; }
    }

    /// <summary>
    /// One ping of a host by ScPingStat: the host, the address that answered, the round trip in
    /// milliseconds and "Success" or "Failure".
    /// </summary>
    public class PingStatTbl : Table
    {
        private const string _tableName = "PingStatTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Address_LTH { get { return new Field(_tableName, Fields.Address_LTH); } }
        /// <summary>
        /// The round trip is a string column, so a query compares or sorts it as text, and "9"
        /// sorts after "10".
        /// </summary>
        public static Field TripTime_LTH { get { return new Field(_tableName, Fields.TripTime_LTH); } }
        public static Field Status_LTH { get { return new Field(_tableName, Fields.Status_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Address_LTH,
            [FieldEnum(FieldType.String)]
            TripTime_LTH,
            [FieldEnum(FieldType.String)]
            Status_LTH,
        }
    }

    /// <summary>
    /// Row type of PingStatTbl; its four string properties map one to one onto the four columns.
    /// </summary>
    public class PingStat : TableRow<PingStat, PingStatTbl>
    {
        [FieldProperty(typeof(PingStatTbl), PingStatTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(PingStatTbl), PingStatTbl.Fields.Address_LTH)]
        public string Address { get; set; }

        [FieldProperty(typeof(PingStatTbl), PingStatTbl.Fields.TripTime_LTH)]
        public string TripTime { get; set; }

        [FieldProperty(typeof(PingStatTbl), PingStatTbl.Fields.Status_LTH)]
        public string Status { get; set; }
    }

    /// <summary>
    /// The machine-wide IP settings in NicGlobalTbl; isAnyIp4/isAnyIp6 tell whether any adapter
    /// had an IPv4/IPv6 address.
    /// </summary>
    public class NicGlobal : TableRow<NicGlobal, NicGlobalTbl>
    {
        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.HostName_LTH)]
        public string HostName { get; set; }

        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.DomainName_LTH)]
        public string DomainName { get; set; }

        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.DhcpScopeName_LTH)]
        public string DhcpScopeName { get; set; }

        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.NodeType_LTH)]
        public string NodeType { get; set; }

        /// <summary>
        /// Stores the Boolean as the text "True" or "False" from bool.ToString in the constructor
        /// below, unlike IsAnyIp4 and IsAnyIp6, which are Boolean columns.
        /// </summary>
        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.IsWinsProxyEnabled_LTH)]
        public string IsWinsProxyEnabledStr { get; set; }

        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.IsAnyIp4_LTH)]
        public bool IsAnyIp4 { get; set; }

        [FieldProperty(typeof(NicGlobalTbl), NicGlobalTbl.Fields.IsAnyIp6_LTH)]
        public bool IsAnyIp6 { get; set; }

        public NicGlobal()
        {
        }

        /// <summary>
        /// Copies the machine-wide settings. Whether any adapter has an IPv4 or IPv6 address is not
        /// read from props; the caller passes it in.
        /// </summary>
        public NicGlobal(IPGlobalProperties props, bool isAnyIp4, bool isAnyIp6)
        {
            HostName = props.HostName;
            DomainName = props.DomainName;
            DhcpScopeName = props.DhcpScopeName;
            // The NetBIOS node type is stored by its enum name, such as "Hybrid", not by its
            // number.
            NodeType = props.NodeType.ToString();
            IsWinsProxyEnabledStr = props.IsWinsProxy.ToString();
            IsAnyIp4 = isAnyIp4;
            IsAnyIp6 = isAnyIp6;
        }
    }

    /// <summary>
    /// An event log entry in EventLogTbl.
    /// </summary>
    public class EventLogEntry : TableRow<EventLogEntry, EventLogTbl>
    {
        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.LogName_LTH)]
        public string LogName { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.EventID_LTH)]
        public long EventID { get; set; }

        /// <summary>
        /// Bound to two columns, the integer EventTypeI and the text EventType_LTHD.
        /// </summary>
        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.EventTypeI, EventLogTbl.Fields.EventType_LTHD)]
        public System.Diagnostics.EventLogEntryType EventType { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Message_LTH)]
        public string Message { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Source_LTH)]
        public string Source { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Computer_LTH)]
        public string Computer { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.User_LTH)]
        public string User { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Date_LTH)]
        public DateTime Date { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Index_LTH)]
        public int Index { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.InstanceID_LTH)]
        public long InstanceID { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.CategoryI)]
        public int Category { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Strings_LTH)]
        public string Strings { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Data_LTH)]
        public string Data { get; set; }

        [FieldProperty(typeof(EventLogTbl), EventLogTbl.Fields.Details_LTH)]
        public string Details { get; set; }

        public EventLogEntry()
        {
        }

        /// <summary>
        /// Copies the fields of a System.Diagnostics entry; Strings, Data and Details stay null for
        /// the caller to fill.
        /// </summary>
        public EventLogEntry(System.Diagnostics.EventLogEntry entry, string logName)
        {
            LogName = logName;
            // The event id is the low 16 bits of the instance id. An InstanceId of 0x40000401
            // gives an EventID of 0x401, which is 1025, while InstanceID below keeps the full
            // value.
            EventID = entry.InstanceId & 0xFFFF;
            EventType = entry.EntryType;
            Message = entry.Message;
            Source = entry.Source;
            Computer = entry.MachineName;
            User = entry.UserName;
            Date = entry.TimeGenerated;
            Index = entry.Index;
            InstanceID = entry.InstanceId;
            // CategoryNumber is a short and is widened to int here.
            Category = entry.CategoryNumber;
        }
    }

    /// <summary>
    /// How a collected text file is turned into the text shown.
    /// </summary>
    public class TextFileTransform
    {
        /// <summary>
        /// None is the first member, 0, so a Transform field that is never set reads as None.
        /// </summary>
        public enum Transform { None, HtmlToPlainText, Failed }
    }
}
