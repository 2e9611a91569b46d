/*
 * Wraps an existing row sequence as a streaming table, copying only the column names and types of
 * another table.
 */
using System.Data.Common;
using System.Collections.Generic;
using System.Data;

namespace Alvovio.Diag.Framework
{
    public class DataTableFromEnumerable : DataTableStreamingBase
    {
        private IEnumerable<DataRow> _DataRows;
        public DataTableFromEnumerable(DataTable dt, IEnumerable<DataRow> datarows)
        {
            // Rows returns this sequence unchanged, so a lazy sequence is evaluated again on each
            // enumeration; keys and constraints of dt are not copied.
            this._DataRows = datarows;
            // Creates new DataTable from enumerable datarows
            foreach (DataColumn column in dt.Columns)
                Columns.Add(new DataColumn(column.ColumnName, column.DataType));
        }

        public override IEnumerable<DataRow> Rows
        {
            get { return _DataRows; }
        }
    }
}
