using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Alvovio.Diag.JsonConverters
{
    public partial class DataTableConverter
    {
        /// <summary>
        /// Reads the rows WriteRows wrote: one array of cell values per row, in column order; a
        /// null cell becomes DBNull.
        /// </summary>
        private void GetRows(JObject jTable, DataTable dataTable)
        {
            foreach (JArray jRow in jTable["Rows"])
            {
                var values = new object[dataTable.Columns.Count];
                for (int i = 0; i < values.Length && i < jRow.Count; ++i)
                {
                    JToken cell = jRow[i];
                    values[i] = cell.Type == JTokenType.Null ? DBNull.Value : cell.ToObject(dataTable.Columns[i].DataType);
                }
                dataTable.Rows.Add(values);
            }
        }
    }
}
