/*
 * View that shows a query's values as flags of an enum type. Setting EnumType rebuilds the list of
 * enum members, storing each as its numeric value and a localisation key. XmlObject packs a
 * serializable copy of the query together with that list for the EnumFlags viewer. EnumValues is a
 * field initializer, so the list exists before the constructor calls the EnumType setter.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Framework.Views
{
    public class ScEnumFlagsView : SdvView
    {
        public override string DisplayedBy { get { return "SdvData.EnumFlags"; } }
        public override object XmlObject { get { return new Data(new SqlSelectSerialize(Sql), EnumValues); } }
        public override string XmlAssembly { get { return "ScriptEngine.dll"; } }

        public Sql Sql { get; set; }

        private Type _type;
        public Type EnumType
        {
            get { return _type; }
            set
            {
                _type = value;
                // A non-enum type is stored but leaves the list unchanged.
                if (_type.IsEnum)
                {
                    EnumValues.Clear();
                    foreach( var enumValue in Enum.GetValues(_type))
                    {
                        try
                        {
                            // A member that fails conversion is shown to the user in a message box
                            // and skipped, and the remaining members still load.
                            EnumValues.Add(new Data.EnumValue((Enum)enumValue));
                        }
                        catch(Exception e)
                        {
                            SdMessageBox.Show(e.Message);
                        }
                    }
                }
            }
        }

        public ScEnumFlagsView(Sql sql, Type enum_type, ObjectName source, string path)
            : base(source, path)
        {
            Sql = sql;
            EnumType = enum_type;
        }

        private readonly List<Data.EnumValue> EnumValues = new List<Data.EnumValue>();

        [Serializable]
        public struct Data
        {
            public SqlSelectSerialize Sql;
            public List<EnumValue> EnumValues;

            internal Data(SqlSelectSerialize sql, List<EnumValue> values)
            {
                Sql = sql;
                EnumValues = values;
            }

            [Serializable]
            public struct EnumValue
            {
                public ulong value;
                public string name;

                public EnumValue(Enum item)
                {
                    // For an enum with a negative underlying value, Convert.ToUInt64 throws, and
                    // the catch above handles it.
                    value = Convert.ToUInt64(item);
                    // The key is the type name, the member name and _LT. For example, member Read
                    // of an enum named Access gives Access_Read_LT.
                    name = item.GetType().Name + "_" + item + "_LT";
                }
            }
        }
    }
}
