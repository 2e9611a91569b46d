/*
 * Describes three permission tables: PermissionsOwner and PermissionsAcl, both keyed by the
 * indexed BigInteger ItemUID_LTH with the item's kind in ItemType_LTHD, and UserSids, which maps
 * SID text to a domain and account name. Owner and ACL rows for one item share its UID and kind,
 * and the SIDs they hold in Text columns are the ones UserSids looks up by SID_LTH. SID_LTH is
 * declared Unique, so each SID has at most one UserSids row.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Owner and group of a file, folder or registry key, by its UID and kind.
    /// </summary>
    public class PermissionsOwner : Table
    {
        private const string _tableName = "PermissionsOwner";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Kind of item an owner or ACL row belongs to (ItemType_LTHD).
        /// </summary>
        public enum FsItemType { File = 1, Directory = 2, RegistryKey = 3 }

        public static Field ItemUID_LTH { get { return new Field(_tableName, Fields.ItemUID_LTH); } }
        /// <summary>
        /// ItemType_LTHD is an Integer column holding an FsItemType value; since that enum starts
        /// at 1, a 0 there names no kind.
        /// </summary>
        public static Field ItemType_LTHD { get { return new Field(_tableName, Fields.ItemType_LTHD); } }
        public static Field OwnerSid_LTH { get { return new Field(_tableName, Fields.OwnerSid_LTH); } }
        public static Field GroupSid_LTH { get { return new Field(_tableName, Fields.GroupSid_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ItemUID_LTH,
            [FieldEnum(FieldType.Integer)]
            ItemType_LTHD,
            /// <summary>
            /// Owner and group SIDs are Text, not String, the same type the other two tables use
            /// for SIDs.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            OwnerSid_LTH,
            [FieldEnum(FieldType.Text)]
            GroupSid_LTH,
        }
    }

    /// <summary>
    /// One access control entry of a file, folder or registry key, in ACL order.
    /// </summary>
    public class PermissionsAcl : Table
    {
        private const string _tableName = "PermissionsAcl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field ItemUID_LTH { get { return new Field(_tableName, Fields.ItemUID_LTH); } }
        public static Field ItemType_LTHD { get { return new Field(_tableName, Fields.ItemType_LTHD); } }
        /// <summary>
        /// AceIndex_LTH records each entry's place in the ACL, so reading entries back in ACL order
        /// means sorting by it within one ItemUID_LTH.
        /// </summary>
        public static Field AceIndex_LTH { get { return new Field(_tableName, Fields.AceIndex_LTH); } }
        public static Field Sid_LTH { get { return new Field(_tableName, Fields.Sid_LTH); } }
        public static Field AceTypeI { get { return new Field(_tableName, Fields.AceTypeI); } }
        /// <summary>
        /// Flags and access mask are Integer columns, so they can be tested bit by bit rather than
        /// as text.
        /// </summary>
        public static Field AceFlags_LTH { get { return new Field(_tableName, Fields.AceFlags_LTH); } }
        public static Field AccessMask_LTH { get { return new Field(_tableName, Fields.AccessMask_LTH); } }

        public enum Fields
        {
            /// <summary>
            /// Index, not Unique: one item has many entries, all sharing its ItemUID_LTH.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ItemUID_LTH,
            [FieldEnum(FieldType.Integer)]
            ItemType_LTHD,
            [FieldEnum(FieldType.Integer)]
            AceIndex_LTH,
            [FieldEnum(FieldType.Text)]
            Sid_LTH,
            [FieldEnum(FieldType.Integer)]
            AceTypeI,
            [FieldEnum(FieldType.Integer)]
            AceFlags_LTH,
            [FieldEnum(FieldType.Integer)]
            AccessMask_LTH,
        }
    }

    /// <summary>
    /// Account names found for the SIDs the permission rows name.
    /// </summary>
    public class UserSids : Table
    {
        private const string _tableName = "UserSids";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field SID_LTH { get { return new Field(_tableName, Fields.SID_LTH); } }
        public static Field Domain_LTH { get { return new Field(_tableName, Fields.Domain_LTH); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        /// <summary>
        /// SidType_LTHD is an Integer column, like the item kinds in the other two tables.
        /// </summary>
        public static Field SidType_LTHD { get { return new Field(_tableName, Fields.SidType_LTHD); } }

        public enum Fields
        {
            /// <summary>
            /// Unique marks SID_LTH as the one column here whose values may not repeat.
            /// </summary>
            [FieldEnum(FieldType.Text, FieldIndex.Unique)]
            SID_LTH,
            [FieldEnum(FieldType.Text)]
            Domain_LTH,
            [FieldEnum(FieldType.Text)]
            Name_LTH,
            [FieldEnum(FieldType.Integer)]
            SidType_LTHD,
        }
    }
}
