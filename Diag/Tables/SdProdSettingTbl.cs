/*
 * Declares two settings tables and one row class. SdProdSettingTbl stores product settings as
 * String values under a lookup name and a short name, with Integer type and state columns.
 * SdProdSetting maps four of its five columns and leaves StateI unmapped. SdEnvSettingTbl holds
 * only lookup-name and value pairs, and no column in either table has an index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Settings a product stores by lookup name, e.g. the values its data formatters find.
    /// </summary>
    public class SdProdSettingTbl : Table
    {
        private const string _tableName = "SdProdSettingTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// DataFormatter is the only member and has the value 0, so a default Type is
        /// DataFormatter.
        /// </summary>
        public enum Type
        {
            DataFormatter,
        }

        public static Field TypeI { get { return new Field(_tableName, Fields.TypeI); } }
        public static Field StateI { get { return new Field(_tableName, Fields.StateI); } }
        public static Field Value { get { return new Field(_tableName, Fields.Value); } }
        public static Field LookupName { get { return new Field(_tableName, Fields.LookupName); } }
        public static Field ShortName { get { return new Field(_tableName, Fields.ShortName); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            TypeI,
            [FieldEnum(FieldType.Integer)]
            StateI,
            [FieldEnum(FieldType.String)]
            Value,
            [FieldEnum(FieldType.String)]
            LookupName,
            [FieldEnum(FieldType.String)]
            ShortName,
        }
    }

    /// <summary>
    /// Row type of SdProdSettingTbl; its Type property is mapped to the Integer TypeI column.
    /// </summary>
    public class SdProdSetting : TableRow<SdProdSetting, SdProdSettingTbl>
    {
        [FieldProperty(typeof(SdProdSettingTbl), SdProdSettingTbl.Fields.LookupName)]
        public string LookupName { get; set; }

        [FieldProperty(typeof(SdProdSettingTbl), SdProdSettingTbl.Fields.Value)]
        public string Value { get; set; }

        [FieldProperty(typeof(SdProdSettingTbl), SdProdSettingTbl.Fields.ShortName)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdProdSettingTbl), SdProdSettingTbl.Fields.TypeI)]
        public SdProdSettingTbl.Type Type { get; set; }

        /// <summary>
        /// Leaves every string null and Type at 0, which is DataFormatter.
        /// </summary>
        public SdProdSetting()
        {
        }

        /// <summary>
        /// Sets all four mapped properties; StateI has no property, so neither constructor sets it.
        /// </summary>
        public SdProdSetting(string lookupName, string value, string shortName, SdProdSettingTbl.Type type)
        {
            LookupName = lookupName;
            Value = value;
            ShortName = shortName;
            Type = type;
        }
    }

    /// <summary>
    /// Settings of the environment by lookup name, beside the product settings of SdProdSettingTbl.
    /// </summary>
    public class SdEnvSettingTbl : Table
    {
        private const string _tableName = "SdEnvSettingTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field LookupName { get { return new Field(_tableName, Fields.LookupName); } }
        public static Field Value { get { return new Field(_tableName, Fields.Value); } }

        /// <summary>
        /// Both columns are String and have no index, so lookups by LookupName go without one.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            LookupName,
            [FieldEnum(FieldType.String)]
            Value,
        }
    }
}
