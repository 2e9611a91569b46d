/*
 * Declares the table of name space providers: its name, its six typed columns and static Field
 * accessors. It also declares NameSpaceType, which names Winsock name space numbers. A cast of a
 * number that the enum does not list, such as 7, gives "7" from ToString.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NamespaceProvidersTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NamespaceProvidersTbl : Table
    {
        private const string _tableName = "NamespaceProvidersTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field Active_LTH { get { return new Field(_tableName, Fields.Active_LTH); } }
        public static Field NamespaceID { get { return new Field(_tableName, Fields.NamespaceID); } }
        public static Field NamespaceID_LTHD { get { return new Field(_tableName, Fields.NamespaceID_LTHD); } }
        public static Field ProviderID_LTH { get { return new Field(_tableName, Fields.ProviderID_LTH); } }
        public static Field Version_LTH { get { return new Field(_tableName, Fields.Version_LTH); } }

        // Winsock NS_* values of WSANAMESPACE_INFO's dwNameSpace.
        public enum NameSpaceType { NS_ALL = 0, NS_SAP = 1, NS_NDS = 2, NS_PEER_BROWSE = 3, NS_SLP = 5, NS_DHCP = 6, NS_TCPIP_LOCAL = 10, NS_TCPIP_HOSTS = 11, NS_DNS = 12, NS_NETBT = 13, NS_WINS = 14, NS_NLA = 15, NS_BTH = 16, NS_NBP = 20, NS_MS = 30, NS_STDA = 31, NS_NTDS = 32, NS_EMAIL = 37, NS_PNRPNAME = 38, NS_PNRPCLOUD = 39, NS_X500 = 40, NS_NIS = 41, NS_NISPLUS = 42, NS_WRQ = 50, NS_NETDES = 60 }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Description_LTH,
            /// <summary>
            /// Active is a string column, not a Boolean, so a filter on it compares text.
            /// </summary>
            [FieldEnum(FieldType.String)]
            Active_LTH,
            [FieldEnum(FieldType.BigInteger)]
            NamespaceID,
            /// <summary>
            /// Both NamespaceID columns are declared BigInteger, so the _LTHD column here holds a
            /// number and not a text form, and ProviderID is a number too.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            NamespaceID_LTHD,
            [FieldEnum(FieldType.BigInteger)]
            ProviderID_LTH,
            [FieldEnum(FieldType.String)]
            Version_LTH,
        }
    }
}
