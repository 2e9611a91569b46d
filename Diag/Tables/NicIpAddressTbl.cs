/*
 * Describes table NicIpAddressTbl: the table name, a PrefixOrigin enum, one static Field per
 * column and the Fields enum carrying each column's type and index mark. Several values are kept
 * twice, as a String column and as an Integer column whose name ends in I, and each lifetime
 * String column sits beside a DateTime column. Id_LTH is the one column marked FieldIndex.Index,
 * so lookups by it are the ones the table declares an index for.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NicIpAddressTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NicIpAddressTbl : Table
    {
        private const string _tableName = "NicIpAddressTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Dhcp is the first and only member, so its integer value is 0, the same as an unset value
        /// of this enum.
        /// </summary>
        public enum PrefixOrigin
        {
            Dhcp,
        }

        public static Field IPv4Mask_LTH { get { return new Field(_tableName, Fields.IPv4Mask_LTH); } }
        public static Field NicIpIdFK_LTH { get { return new Field(_tableName, Fields.NicIpIdFK_LTH); } }
        public static Field PrefixOriginI { get { return new Field(_tableName, Fields.PrefixOriginI); } }
        public static Field Id_LTH { get { return new Field(_tableName, Fields.Id_LTH); } }
        /// <summary>
        /// One value in two columns: the String DuplicateAddressDetectionState_LTHD and the Integer
        /// DuplicateAddressDetectionStateI; nothing in this class ties them together, so a writer
        /// or filter has to treat each on its own.
        /// </summary>
        public static Field DuplicateAddressDetectionState_LTHD { get { return new Field(_tableName, Fields.DuplicateAddressDetectionState_LTHD); } }
        public static Field DuplicateAddressDetectionStateI { get { return new Field(_tableName, Fields.DuplicateAddressDetectionStateI); } }
        /// <summary>
        /// Each lifetime is a String column and the date beside it is a DateTime column; the same
        /// pairing repeats for the valid and the DHCP lease values.
        /// </summary>
        public static Field AddressPreferredLifetime_LTH { get { return new Field(_tableName, Fields.AddressPreferredLifetime_LTH); } }
        public static Field AddressPreferredDate_LTH { get { return new Field(_tableName, Fields.AddressPreferredDate_LTH); } }
        public static Field AddressValidLifetime_LTH { get { return new Field(_tableName, Fields.AddressValidLifetime_LTH); } }
        public static Field AddressValidDate_LTH { get { return new Field(_tableName, Fields.AddressValidDate_LTH); } }
        public static Field DhcpLeaseLifetime_LTH { get { return new Field(_tableName, Fields.DhcpLeaseLifetime_LTH); } }
        public static Field DhcpLeaseDate_LTH { get { return new Field(_tableName, Fields.DhcpLeaseDate_LTH); } }
        /// <summary>
        /// IsDnsEligible_LTH and IsTransient_LTH are the table's only Boolean columns.
        /// </summary>
        public static Field IsDnsEligible_LTH { get { return new Field(_tableName, Fields.IsDnsEligible_LTH); } }
        public static Field IsTransient_LTH { get { return new Field(_tableName, Fields.IsTransient_LTH); } }
        /// <summary>
        /// Prefix and suffix origin each have a String column and an Integer column ending in I, as
        /// the address state does.
        /// </summary>
        public static Field PrefixOrigin_LTH { get { return new Field(_tableName, Fields.PrefixOrigin_LTH); } }
        public static Field SuffixOrigin_LTH { get { return new Field(_tableName, Fields.SuffixOrigin_LTH); } }
        public static Field SuffixOriginI { get { return new Field(_tableName, Fields.SuffixOriginI); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            IPv4Mask_LTH,
            [FieldEnum(FieldType.String)]
            NicIpIdFK_LTH,
            [FieldEnum(FieldType.Integer)]
            PrefixOriginI,
            /// <summary>
            /// Index is the only FieldIndex mark in this enum; no column is declared Unique.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Id_LTH,
            [FieldEnum(FieldType.String)]
            DuplicateAddressDetectionState_LTHD,
            [FieldEnum(FieldType.Integer)]
            DuplicateAddressDetectionStateI,
            [FieldEnum(FieldType.String)]
            AddressPreferredLifetime_LTH,
            [FieldEnum(FieldType.DateTime)]
            AddressPreferredDate_LTH,
            [FieldEnum(FieldType.String)]
            AddressValidLifetime_LTH,
            [FieldEnum(FieldType.DateTime)]
            AddressValidDate_LTH,
            [FieldEnum(FieldType.String)]
            DhcpLeaseLifetime_LTH,
            [FieldEnum(FieldType.DateTime)]
            DhcpLeaseDate_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsDnsEligible_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsTransient_LTH,
            [FieldEnum(FieldType.String)]
            PrefixOrigin_LTH,
            [FieldEnum(FieldType.String)]
            SuffixOrigin_LTH,
            [FieldEnum(FieldType.Integer)]
            SuffixOriginI,
        }
    }
}
