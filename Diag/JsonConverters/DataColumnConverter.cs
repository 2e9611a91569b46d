/*
 * Reads and writes a DataTable's column definitions as JSON objects for DataTableConverter. The
 * output type chooses which DataColumn properties take part: the General set covers the main
 * schema properties, and the Garvis set covers only ColumnName and DataType. Each chosen name is
 * resolved to a DataColumn PropertyInfo when a converter is constructed. Writing emits a "Columns"
 * array with one object per column, and reading turns one such object back into a new DataColumn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alvovio.Diag.JsonConverters
{
    public class DataColumnConverter
    {
        private static readonly Dictionary<string, PropertyInfo> _GeneralPropertyInfos = new Dictionary<string, PropertyInfo>
            {
                {"AllowDBNull", null},
                {"AutoIncrement", null},
                {"AutoIncrementSeed", null},
                {"Caption", null},
                {"ColumnName", null},
                {"DataType", null},
                {"DateTimeMode", null},
                {"DefaultValue", null},
                {"MaxLength", null},
                {"ReadOnly", null},
                {"Unique", null}
            };

        private static readonly Dictionary<string, PropertyInfo> _GarvisPropertyInfos = new Dictionary<string, PropertyInfo>
            {
                {"ColumnName", null},
                {"DataType", null}
            };


        /// <summary>
        /// Refers to one of the two static dictionaries rather than a copy, so the constructor's
        /// lookups fill that shared dictionary in place.
        /// </summary>
        private Dictionary<string, PropertyInfo> _PropertyInfos;

        #region Constructor
        internal DataColumnConverter(DataTableConverter.OutputType outputType)
        {
            SetPropertyInfos(outputType);

            var dataColumnType = typeof(DataColumn);

            // Keys are copied first so the dictionary is not being enumerated while its values are
            // replaced.
            var keys = new List<string>(_PropertyInfos.Keys);
            foreach (var key in keys)
                _PropertyInfos[key] = dataColumnType.GetProperty(key);
        }

        private void SetPropertyInfos(DataTableConverter.OutputType outputType)
        {
            switch(outputType)
            {
                case DataTableConverter.OutputType.General:
                    _PropertyInfos = _GeneralPropertyInfos;
                    break;
                case DataTableConverter.OutputType.Garvis:
                    _PropertyInfos = _GarvisPropertyInfos;
                    break;
            }
        }
        #endregion


        #region Write methods
        public void WriteJson(JsonWriter writer, DataTable dataTable, JsonSerializer serializer)
        {
            writer.WritePropertyName("Columns");
            {
                writer.WriteStartArray();

                foreach (DataColumn dataColumn in dataTable.Columns)
                    WriteDataColumn(writer, dataColumn);

                writer.WriteEndArray();
            }
        }

        private void WriteDataColumn(JsonWriter writer, DataColumn column)
        {
            writer.WriteStartObject();

            foreach (var kvPair in _PropertyInfos)
            {
                writer.WritePropertyName(kvPair.Key);

                // Type values are written as their full name and enums as their name; for example,
                // DataType typeof(int) becomes "System.Int32" and DateTimeMode becomes
                // "UnspecifiedLocal", while values such as Caption or MaxLength are written as
                // they are.
                object value = kvPair.Value.GetValue(column, null);

                var convertType = value as Type;
                if (convertType != null)
                    value = convertType.FullName;
                else if ((value != null) && value.GetType().IsEnum)
                    value = value.ToString();

                writer.WriteValue(value);
            }

            writer.WriteEndObject();
        }
        #endregion

        #region Read methods
        public DataColumn ReadJson(JObject jColumn)
        {
            var dataColumn = new DataColumn();
            var jValues = jColumn.PropertyValues();
            // JSON properties outside the selected set are ignored, and selected properties absent
            // from the JSON keep DataColumn's defaults; values are set in the order they appear in
            // the JSON.
            foreach (var jValue in jValues)
            {
                var jProperty = jValue.Parent as JProperty;
                PropertyInfo pi;
                if ((jProperty != null) && _PropertyInfos.TryGetValue(jProperty.Name, out pi))
                {
                    var value = GetReadValue(jValue, pi);
                    pi.SetValue(dataColumn, value, null);
                }
            }

            return dataColumn;
        }

        private object GetReadValue(JToken jsonValue, PropertyInfo pi)
        {
            // Type and enum properties are read as strings, matching how WriteDataColumn wrote
            // them, and then turned back through Type.GetType or Enum.Parse; for example,
            // "System.Int32" becomes typeof(int).
            var readType = GetReadType(pi);
            var value = jsonValue.ToObject(readType);

            var convertType = pi.PropertyType == typeof(Type);
            if (!convertType && !pi.PropertyType.IsEnum)
                return value;

            if (!pi.PropertyType.IsEnum)
                return Type.GetType(value.ToString());
            else
                return Enum.Parse(pi.PropertyType, value.ToString());
        }

        private Type GetReadType(PropertyInfo pi)
        {
            var pt = pi.PropertyType;
            if ((pt == typeof(Type)) || pt.IsEnum)
                return typeof(String);

            return pt;
        }
        #endregion
    }
}
