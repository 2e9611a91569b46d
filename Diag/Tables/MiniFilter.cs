using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A minifilter, or one instance of it on a volume, as ScMiniFilterInformation writes it.
    /// </summary>
    public class MiniFilter : TableRow<MiniFilter, MiniFilterTbl>
    {
        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.FilterTypeI, MiniFilterTbl.Fields.FilterType_LTHD)]
        public MiniFilterTbl.FilterType FilterType { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.NumInstances_LTH)]
        public int NumInstances { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.Altitude_LTH)]
        public int Altitude { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.Frame_LTH)]
        public int Frame { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.VolumeName_LTH)]
        public string VolumeName { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.DriveLetter_LTH)]
        public string DriveLetter { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.InstanceName_LTH)]
        public string InstanceName { get; set; }

        [FieldProperty(typeof(MiniFilterTbl), MiniFilterTbl.Fields.VlStatus_LTH)]
        public string VlStatus { get; set; }
    }

    /// <summary>
    /// One property of an IIS directory.
    /// </summary>
    public class IISProperty : TableRow<IISProperty, IISPropertyTbl>
    {
        [FieldProperty(typeof(IISPropertyTbl), IISPropertyTbl.Fields.DirIdFK)]
        public long DirId { get; set; }

        [FieldProperty(typeof(IISPropertyTbl), IISPropertyTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(IISPropertyTbl), IISPropertyTbl.Fields.ValueTypeI, IISPropertyTbl.Fields.ValueType_LTHD)]
        public IISPropertyTbl.ValueType ValueType { get; set; }

        [FieldProperty(typeof(IISPropertyTbl), IISPropertyTbl.Fields.Value_LTH)]
        public string Value { get; set; }

        public IISProperty()
        {
        }

        public IISProperty(long dirId, string name, IISPropertyTbl.ValueType valueType, string value)
        {
            DirId = dirId;
            Name = name;
            ValueType = valueType;
            Value = value;
        }
    }

    /// <summary>
    /// A named value a product's collector stores.
    /// </summary>
    public class SdProdVar : TableRow<SdProdVar, SdProdVarTbl>
    {
        [FieldProperty(typeof(SdProdVarTbl), SdProdVarTbl.Fields.ShortName)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdProdVarTbl), SdProdVarTbl.Fields.Name)]
        public string Name { get; set; }

        [FieldProperty(typeof(SdProdVarTbl), SdProdVarTbl.Fields.ValueTypeI, SdProdVarTbl.Fields.ValueType_LTHD)]
        public SdProdVarTbl.ValueType ValueType { get; set; }

        [FieldProperty(typeof(SdProdVarTbl), SdProdVarTbl.Fields.Value)]
        public string Value { get; set; }

        public SdProdVar()
        {
        }

        /// <summary>
        /// The value of the first variable of this name, whatever product stored it, as T;
        /// default(T) when there is none.
        /// </summary>
        public static T Get<T>(Db db, string name)
        {
            var row = Lookup(db, new SqlWhere().And(SdProdVarTbl.Name, SqlWhere.Operator.Equal, name), null);
            return row == null ? default(T) : SdConvert.ChangeType<T>(row.Value);
        }

        /// <summary>
        /// The installed version of the product that stored the variable of this name; empty when
        /// there is none.
        /// </summary>
        public static string InstalledProductVersion(Db db, string name)
        {
            var row = Lookup(db, new SqlWhere().And(SdProdVarTbl.Name, SqlWhere.Operator.Equal, name), null);
            return row == null ? string.Empty : SdProd.GetVersion(db, row.ShortName);
        }

        /// <summary>
        /// The value is stored as its text.
        /// </summary>
        public SdProdVar(string shortName, string name, SdProdVarTbl.ValueType valueType, object value)
        {
            ShortName = shortName;
            Name = name;
            ValueType = valueType;
            Value = value == null ? null : value.ToString();
        }
    }
}
