/*
 * Base for finding actions that keep a DataTable result and show it as a document table.
 * AsPsDocTable returns null when there is no table or it has no columns. Otherwise it returns an
 * alternate-styled table whose columns and rows are copied from DataTable.
 */
using System;
using System.Data;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.PS
{
    // The document model's types, not the framework's Table or the WPF Paragraph.
    using Table = Alvovio.Diag.Framework.PsDoc.Table;
    public abstract class PsDataTableAction : PsFindingAction
    {
        protected DataTable DataTable { get; set; }
        protected Table AsPsDocTable
        {
            get
            {
                if (DataTable == null || DataTable.Columns.Count == 0)
                    return null;

                return new Table
                {
                    AlternateStyle = true,
                    DataSource = new FixedDataSource
                    {
                        FixedColumns = GetColumns(),
                        FixedRows = GetRows()
                    }
                };
            }
        }

        protected DataSourceColumn[] GetColumns()
        {
            var dataSourceColumns = new DataSourceColumn[DataTable.Columns.Count];
            var columnNumber = 0;
            foreach (DataColumn column in DataTable.Columns)
                dataSourceColumns[columnNumber++] = new DataSourceColumn(column.ColumnName, Translate.Yes);
            return dataSourceColumns;
        }

        protected object[][] GetRows()
        {
            var rowNumber = 0;
            var rows = new object[DataTable.Rows.Count][];
            foreach (DataRow row in DataTable.Rows)
            {
                // ItemArray returns a new array on each read, so replacing DBNull values with null
                // below leaves the DataTable unchanged.
                rows[rowNumber] = row.ItemArray;
                for (var columnNumber = 0; columnNumber < rows[rowNumber].Length; columnNumber++)
                {
                    if (row.ItemArray[columnNumber] is DBNull)
                        rows[rowNumber][columnNumber] = null;
                }
                rowNumber++;
            }

            return rows;
        }
    }
}
