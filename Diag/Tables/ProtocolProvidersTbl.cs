using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table ProtocolProvidersTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class ProtocolProvidersTbl : Table
    {
        private const string _tableName = "ProtocolProvidersTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field AddressFamilyI { get { return new Field(_tableName, Fields.AddressFamilyI); } }
        public static Field AddressFamily_LTHD { get { return new Field(_tableName, Fields.AddressFamily_LTHD); } }
        public static Field ChainLength_LTH { get { return new Field(_tableName, Fields.ChainLength_LTH); } }
        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field EntryID_LTH { get { return new Field(_tableName, Fields.EntryID_LTH); } }
        public static Field EntryType_LTH { get { return new Field(_tableName, Fields.EntryType_LTH); } }
        public static Field MaxLength_LTH { get { return new Field(_tableName, Fields.MaxLength_LTH); } }
        public static Field MinLength_LTH { get { return new Field(_tableName, Fields.MinLength_LTH); } }
        public static Field ProtocolI { get { return new Field(_tableName, Fields.ProtocolI); } }
        public static Field Protocol_LTHD { get { return new Field(_tableName, Fields.Protocol_LTHD); } }
        public static Field ProviderID_LTH { get { return new Field(_tableName, Fields.ProviderID_LTH); } }
        public static Field SocketTypeI { get { return new Field(_tableName, Fields.SocketTypeI); } }
        public static Field SocketType_LTHD { get { return new Field(_tableName, Fields.SocketType_LTHD); } }
        public static Field Version_LTH { get { return new Field(_tableName, Fields.Version_LTH); } }

        // Winsock values of WSAPROTOCOL_INFO's iAddressFamily, iProtocol and iSocketType.
        public enum AddressFamilyType { AF_UNSPEC = 0, AF_UNIX = 1, AF_INET = 2, AF_IPX = 6, AF_APPLETALK = 16, AF_NETBIOS = 17, AF_INET6 = 23, AF_IRDA = 26, AF_BTH = 32 }
        /// <summary>
        /// Casting a ProtocolI value to ProtocolType gives its name. A number with no member here,
        /// such as 255, still casts without error but prints as the bare number.
        /// </summary>
        public enum ProtocolType { IPPROTO_IP = 0, IPPROTO_ICMP = 1, IPPROTO_IGMP = 2, BTHPROTO_RFCOMM = 3, IPPROTO_TCP = 6, IPPROTO_UDP = 17, IPPROTO_ICMPV6 = 58, IPPROTO_RM = 113, NSPROTO_IPX = 1000, NSPROTO_SPX = 1256, NSPROTO_SPXII = 1257 }
        /// <summary>
        /// SocketType has no member for 0. As in the other two enums, its values match the Winsock
        /// numbers, so the integer from SocketTypeI can be cast directly.
        /// </summary>
        public enum SocketType { SOCK_STREAM = 1, SOCK_DGRAM = 2, SOCK_RAW = 3, SOCK_RDM = 4, SOCK_SEQPACKET = 5 }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            AddressFamilyI,
            [FieldEnum(FieldType.String)]
            AddressFamily_LTHD,
            /// <summary>
            /// ChainLength, MaxLength, MinLength and Version are String columns, so their values
            /// come back as text even when they hold numbers.
            /// </summary>
            [FieldEnum(FieldType.String)]
            ChainLength_LTH,
            [FieldEnum(FieldType.String)]
            Description_LTH,
            /// <summary>
            /// EntryID_LTH and ProviderID_LTH are the only BigInteger columns in this table; the
            /// other integer-valued columns are Integer.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            EntryID_LTH,
            [FieldEnum(FieldType.String)]
            EntryType_LTH,
            [FieldEnum(FieldType.String)]
            MaxLength_LTH,
            [FieldEnum(FieldType.String)]
            MinLength_LTH,
            [FieldEnum(FieldType.Integer)]
            ProtocolI,
            [FieldEnum(FieldType.String)]
            Protocol_LTHD,
            [FieldEnum(FieldType.BigInteger)]
            ProviderID_LTH,
            [FieldEnum(FieldType.Integer)]
            SocketTypeI,
            [FieldEnum(FieldType.String)]
            SocketType_LTHD,
            [FieldEnum(FieldType.String)]
            Version_LTH,
        }
    }
}
