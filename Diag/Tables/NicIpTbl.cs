/*
 * Describes table NicIpTbl: its name, a Type enum of address kinds, one static Field per column
 * and the Fields enum with each column's type. The kind is kept both as the Integer TypeI and as
 * the String Type_LTH, and IdFK_LTH is the one indexed column, so filtering on it is what the
 * table declares an index for.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NicIpTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NicIpTbl : Table
    {
        private const string _tableName = "NicIpTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Members that differ only by case still get distinct values: Gateway is 0 and GATEWAY is
        /// 8, Dhcp is 1 and DHCP is 6, so compared by value they are never equal.
        /// </summary>
        public enum Type
        {
            Gateway,
            Dhcp,
            Wins,
            Dns,
            IP,
            NICIP,
            DHCP,
            WINS,
            GATEWAY,
            DNS,
        }

        public static Field TypeI { get { return new Field(_tableName, Fields.TypeI); } }
        public static Field Address_LTH { get { return new Field(_tableName, Fields.Address_LTH); } }
        public static Field IdFK_LTH { get { return new Field(_tableName, Fields.IdFK_LTH); } }
        public static Field Type_LTH { get { return new Field(_tableName, Fields.Type_LTH); } }
        public static Field AddressFamily_LTH { get { return new Field(_tableName, Fields.AddressFamily_LTH); } }
        public static Field IsIPv6LinkLocal_LTH { get { return new Field(_tableName, Fields.IsIPv6LinkLocal_LTH); } }
        public static Field IsIPv6Multicast_LTH { get { return new Field(_tableName, Fields.IsIPv6Multicast_LTH); } }
        public static Field IsIPv6SiteLocal_LTH { get { return new Field(_tableName, Fields.IsIPv6SiteLocal_LTH); } }
        public static Field ScopeId_LTH { get { return new Field(_tableName, Fields.ScopeId_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            TypeI,
            [FieldEnum(FieldType.String)]
            Address_LTH,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            IdFK_LTH,
            [FieldEnum(FieldType.String)]
            Type_LTH,
            [FieldEnum(FieldType.String)]
            AddressFamily_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsIPv6LinkLocal_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsIPv6Multicast_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsIPv6SiteLocal_LTH,
            /// <summary>
            /// ScopeId_LTH is the only BigInteger column; the IPv6 flags before it are Boolean.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            ScopeId_LTH,
        }
    }
}
