/*
 * Describes EPClientManagerTbl to the framework and defines the enums that EPClientManager stores.
 * Each enum-valued property is kept in a pair of columns: an integer one ending in I_LTH and a
 * string one. That is why queries can filter by number (DerivationI_LTH, AddressTypeI_LTH) or by
 * name (AddressType_LTH in a raw fragment). Each static Field property builds a fresh Field for
 * its column on every access.
 */
using System;
using System.Data.Sql;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class EPClientManagerTbl : Table
    {
        private const string _tableName = "EPClientManagerTbl";

        /// <summary>
        /// Hides Object.ToString only when called through the type name, returning the table name.
        /// </summary>
        public static new string ToString()
        {
            return _tableName;
        }

        public EPClientManagerTbl.Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field DerivationI_LTH { get { return new Field(_tableName, Fields.DerivationI_LTH); } }
        public static Field Derivation_LTH { get { return new Field(_tableName, Fields.Derivation_LTH); } }
        public static Field ServerListName_LTH { get { return new Field(_tableName, Fields.ServerListName_LTH); } }
        public static Field PriorityBlockName_LTH { get { return new Field(_tableName, Fields.PriorityBlockName_LTH); } }
        public static Field Address_LTH { get { return new Field(_tableName, Fields.Address_LTH); } }
        public static Field HttpPort_LTH { get { return new Field(_tableName, Fields.HttpPort_LTH); } }
        public static Field HttpsPort_LTH { get { return new Field(_tableName, Fields.HttpsPort_LTH); } }
        public static Field ProtocolI_LTH { get { return new Field(_tableName, Fields.ProtocolI_LTH); } }
        public static Field Protocol_LTH { get { return new Field(_tableName, Fields.Protocol_LTH); } }
        public static Field HttpsVerifyCA_LTH { get { return new Field(_tableName, Fields.HttpsVerifyCA_LTH); } }
        public static Field VerifySignatures_LTH { get { return new Field(_tableName, Fields.VerifySignatures_LTH); } }
        public static Field AddressTypeI_LTH { get { return new Field(_tableName, Fields.AddressTypeI_LTH); } }
        public static Field AddressType_LTH { get { return new Field(_tableName, Fields.AddressType_LTH); } }
        public static Field DNSIPAddress_LTH { get { return new Field(_tableName, Fields.DNSIPAddress_LTH); } }
        public static Field DNSErrorMessage_LTH { get { return new Field(_tableName, Fields.DNSErrorMessage_LTH); } }
        public static Field DNSErrorValue_LTH { get { return new Field(_tableName, Fields.DNSErrorValue_LTH); } }

        /// <summary>
        /// Each member's FieldEnum attribute gives the column's storage type; RowId is the only
        /// long column.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.Long)]
            RowId,
            [FieldEnum(FieldType.Int)]
            DerivationI_LTH, //Integer,
            [FieldEnum(FieldType.String)]
            Derivation_LTH, //String,
            [FieldEnum(FieldType.String)]
            ServerListName_LTH, //String,
            [FieldEnum(FieldType.String)]
            PriorityBlockName_LTH, //String,
            [FieldEnum(FieldType.String)]
            Address_LTH, //String,
            [FieldEnum(FieldType.Int)]
            HttpPort_LTH, //Integer,
            [FieldEnum(FieldType.Int)]
            HttpsPort_LTH, //Integer,
            [FieldEnum(FieldType.Int)]
            ProtocolI_LTH, //Integer,
            [FieldEnum(FieldType.String)]
            Protocol_LTH, //String,
            [FieldEnum(FieldType.Int)]
            HttpsVerifyCA_LTH, //Integer,
            [FieldEnum(FieldType.Int)]
            VerifySignatures_LTH,//Integer,
            [FieldEnum(FieldType.Int)]
            AddressTypeI_LTH, //Integer,
            [FieldEnum(FieldType.String)]
            AddressType_LTH,//String,
            [FieldEnum(FieldType.String)]
            DNSIPAddress_LTH, //String,
            [FieldEnum(FieldType.String)]
            DNSErrorMessage_LTH, //String,
            [FieldEnum(FieldType.Int)]
            DNSErrorValue_LTH //Integer
        }

        /// <summary>
        /// Client (0) is set by the full EPClientManager constructor, and Console (1) by the
        /// address-and-port one.
        /// </summary>
        public enum Derivation
        {
            Client,
            Console
        }

        /// <summary>
        /// HTTP is 0, HTTPS 1, Both 2 and Unknown 3. The lower-case aliases share those values, so
        /// a variable set to https compares equal to HTTPS. either is the only alias with a value
        /// of its own: 4, one past Unknown, which SetProtocol never produces.
        /// </summary>
        public enum Protocol
        {
            HTTP,
            HTTPS,
            Both,
            Unknown,
            // Other names callers use.
            http = HTTP, https = HTTPS, both = Both, either = Unknown + 1,
        }

        /// <summary>
        /// Unknown is set only when SetAddressType's parsing throws, and it makes ResolvedIP return
        /// null.
        /// </summary>
        public enum AddressType
        {
            Hostname,
            IPv4,
            IPv6,
            Unknown
        }
    }
}
