/*
 * A Json.NET converter for DataTable and for types derived from it. It writes an object with
 * TableName, a Columns array produced by DataColumnConverter, and a Rows array of value arrays.
 * The output type chosen at construction, General by default, decides which column properties are
 * written and read. Reading rebuilds the table in the same order: the name, then the columns, then
 * the rows through GetRows.
 */
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alvovio.Diag.JsonConverters
{
    public partial class DataTableConverter : JsonConverter
    {
        public enum OutputType { General, Garvis }

        private OutputType _OutputType;

        #region Constructors
        public DataTableConverter()
        { _OutputType = OutputType.General; }

        public DataTableConverter(OutputType outputType)
        { _OutputType = outputType; }
        #endregion

        #region Write methods
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataTable = value as DataTable;
            // A value that is not a DataTable produces no output.
            if (dataTable == null)
                return;

            writer.WriteStartObject();
            {
                writer.WritePropertyName("TableName");
                    serializer.Serialize(writer, dataTable.TableName);

                // Serialize columns
                var columnConverter = new DataColumnConverter(_OutputType);
                columnConverter.WriteJson(writer, dataTable, serializer);

                // Serialize rows
                WriteRows(writer, dataTable, serializer);
            }
            writer.WriteEndObject();
        }

        private void WriteRows(JsonWriter writer, DataTable table, JsonSerializer serializer)
        {
            writer.WritePropertyName("Rows");
            writer.WriteStartArray();

            foreach (DataRow dataRow in table.Rows)
            {
                // Deleted and detached rows are left out, since a deleted row's current values
                // cannot be read. Each remaining row becomes an array with one value per column in
                // column order, for example [1,"abc"] for a two-column row.
                if ((dataRow.RowState == DataRowState.Deleted) || (dataRow.RowState == DataRowState.Detached))
                    continue;

                writer.WriteStartArray();

                for (int i = 0; i < table.Columns.Count; ++i)
                    serializer.Serialize(writer, dataRow[i]);

                writer.WriteEndArray();
            }

            writer.WriteEndArray();
        }
        #endregion

        #region Read methods
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields a null table rather than an empty one.
            if (reader.TokenType == JsonToken.Null)
                return null;

            var dataTable = new DataTable();

            JObject jTable = JObject.Load(reader);

            if (jTable["TableName"] != null)
                dataTable.TableName = jTable["TableName"].ToString();

            var columnConverter = new DataColumnConverter(_OutputType);
            // Columns are added before rows are read, because a DataTable row can only hold values
            // for columns that already exist.
            foreach (JObject column in jTable["Columns"])
                dataTable.Columns.Add(columnConverter.ReadJson(column));

            if (jTable["Rows"] != null)
                GetRows(jTable, dataTable);

            return dataTable;
        }
        #endregion

        #region Overrides
        public override bool CanConvert(System.Type objectType)
        {
            return typeof(DataTable).IsAssignableFrom(objectType);
        }
        #endregion
    }
}
