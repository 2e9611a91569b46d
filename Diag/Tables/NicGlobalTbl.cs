/*
 * Describes table NicGlobalTbl with its name, seven static Field accessors and the Fields enum
 * giving each column's type. Each accessor returns a new Field joining the table name with one
 * Fields member, and the enum's attributes decide whether that column is a String or a Boolean.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NicGlobalTbl: the machine-wide IP settings ScNics writes once after its adapters.
    /// </summary>
    public class NicGlobalTbl : Table
    {
        private const string _tableName = "NicGlobalTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field HostName_LTH { get { return new Field(_tableName, Fields.HostName_LTH); } }
        public static Field DomainName_LTH { get { return new Field(_tableName, Fields.DomainName_LTH); } }
        public static Field DhcpScopeName_LTH { get { return new Field(_tableName, Fields.DhcpScopeName_LTH); } }
        public static Field NodeType_LTH { get { return new Field(_tableName, Fields.NodeType_LTH); } }
        public static Field IsWinsProxyEnabled_LTH { get { return new Field(_tableName, Fields.IsWinsProxyEnabled_LTH); } }
        public static Field IsAnyIp4_LTH { get { return new Field(_tableName, Fields.IsAnyIp4_LTH); } }
        public static Field IsAnyIp6_LTH { get { return new Field(_tableName, Fields.IsAnyIp6_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            HostName_LTH,
            [FieldEnum(FieldType.String)]
            DomainName_LTH,
            [FieldEnum(FieldType.String)]
            DhcpScopeName_LTH,
            [FieldEnum(FieldType.String)]
            NodeType_LTH,
            /// <summary>
            /// Typed String although its name reads as a flag; the two columns after it are the
            /// table's only Boolean ones.
            /// </summary>
            [FieldEnum(FieldType.String)]
            IsWinsProxyEnabled_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsAnyIp4_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsAnyIp6_LTH,
        }
    }
}
