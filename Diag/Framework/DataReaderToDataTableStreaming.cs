/*
 * Turns a query result into DataTable rows for the diagnostic tool, either all at once or row by
 * row. SetDataTable runs the SQL once through Db.ExecuteReader and builds columns from the
 * reader's schema table. It then copies rows up to a cap and warns the user in a message box when
 * the cap is reached. Rows instead runs the SQL again on each enumeration and yields one detached
 * row per record, filled by column index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Keeps the Db and the SQL so that Rows can run the query again on every enumeration.
    /// </summary>
    public class DataReaderToDataTableStreaming : DataTableStreamingBase
    {
        private readonly Db _Db;
        private readonly string _Sql;

        public DataReaderToDataTableStreaming(Db db, string sql)
        {
            this._Db = db;
            this._Sql = sql;
        }

        /// <summary>
        /// For Query_RunSql.cs file, getting rows from reader and set it to DataTable Object.
        /// Performance issue was fixed for long running Diag query. Note - because it takes
        /// low performance between SymSql(DbReader streaming way) and SQLite3Wrapper.
        /// </summary>
        public static DataTable SetDataTable(Db _Db, string _Sql)
        {
            using (var reader = _Db.ExecuteReader(_Sql))
            {
                //Load base schema from reader
                DataTable schemaTable = reader.GetSchemaTable();
                if (schemaTable == null)
                    throw new System.NullReferenceException("Unable to get the SchemaTable from the reader");

                //schema
                var tbl = new DataTable();
                //Add columns to this data table
                List<DataColumn> columns = new List<DataColumn>();
                foreach (DataRow dr in schemaTable.Rows)
                {
                    // The column name comes from the schema row's first field and the type from
                    // its DataType field; two result columns with the same name make Columns.Add
                    // throw.
                    DataColumn col = new DataColumn(Convert.ToString(dr[0]), (Type)(dr["DataType"]));
                    columns.Add(col);
                    tbl.Columns.Add(col);
                }

                // rowsCount starts at 2 and is checked before each add, so after k rows it equals
                // k + 2. When k = 999,999 the next read gives 1,000,001 > 1,000,000, which shows
                // the alert and returns. The table therefore holds at most 999,999 rows, and the
                // alert appears only when the result has at least 1,000,000 rows.
                int maxRows = 1000000;
                int rowsCount = 2;
                while (reader.Read())
                {
                    DataRow dr = tbl.NewRow();
                    for (int i = 0; i < columns.Count; i++)
                    {
                        try
                        {
                            var abc = reader[i];
                            var column = columns[i];
                            dr[columns[i]] = reader[i];
                        }
                        catch (FormatException ex)
                        {
                            // A value that raises a FormatException on assignment is stored as
                            // DBNull, so one bad cell does not stop the load.
                            dr[columns[i]] = DBNull.Value;

                        }
                    }
                    if (rowsCount > maxRows)
                       {
                            Alert();
                            return tbl;
                        }
                    tbl.Rows.Add(dr);
                    rowsCount++;
                }
                return tbl;
            }
        }
        /// <summary>
        /// Each enumeration runs the query again and yields a row made by NewRow. Rows are never
        /// added to the table and values are set by position, so the table's columns must match the
        /// reader's columns in count and order.
        /// </summary>
        public override IEnumerable<DataRow> Rows
        {
            get
            {
                    using (var reader = _Db.ExecuteReader(_Sql))
                    {
                        while (reader.Read())
                        {
                            // Clear empties the table's row collection; the yielded rows are
                            // detached and stay unaffected.
                            Clear();
                            var row = NewRow();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[i] = reader[i];
                            }
                            yield return row;
                        }
                    }
            }
        }
        /// <summary>
        /// Displays an alert indicating that only a certain
        /// number of rows has been shown.
        /// </summary>
        private static void Alert()
        {
            SdMessageBox.Show(string.Format("The amount of data is too high, only the first 1 Million rows have been showed."), "Alvovio Diagnostic Tool", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
