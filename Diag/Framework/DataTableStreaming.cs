/*
 * Defines the streaming-table base, a DataTable that exposes its rows as an enumerable, and one
 * implementation that reads them from a query. DataTableStreaming runs the SQL in its constructor
 * only to build the columns, and runs it again each time Rows is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Alvovio.Diag.Framework
{
    public abstract class DataTableStreamingBase : DataTable
    {
        /// <summary>
        /// Hides DataTable.Rows behind a member of a different type, so code holding the object as
        /// a plain DataTable sees the base row collection instead.
        /// </summary>
        public abstract IEnumerable<DataRow> Rows { get; }
    }

    public class DataTableStreaming : DataTableStreamingBase
    {
        private readonly Db _Db;
        private readonly string _Sql;

        public DataTableStreaming(Db db, string sql)
        {
            this._Db = db;
            this._Sql = sql;
            // Only the first record is read, to build the columns; a query with no rows leaves the
            // table without any columns.
            using (var reader = _Db.ExecuteReader(_Sql))
            {
                while (reader.Read())
                {
                    SetDataTable(reader);
                    break;
                }
            }
        }

        public override IEnumerable<DataRow> Rows
        {
            get
            {
                // Every enumeration runs the query again; each yielded row is detached, and its
                // values are set by position.
                using (var reader = _Db.ExecuteReader(_Sql))
                {
                    while (reader.Read())
                    {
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

        private void SetDataTable(DbDataReader reader)
        {
            var schema = reader.GetSchemaTable();
            if (schema == null)
                throw new System.NullReferenceException("Unable to get the SchemaTable from the reader");

            //Populating a list from the Column Name and the Type as we could not get
            //to the DataColumn type when populating from the schema table, we can blindy populate it like that
            //reader[i].GetType fails on the DBNull object as it is null.
            var columns = new List<DataColumn>();

            // When the schema entry's field at that position is not a Type, the column becomes a
            // string column.
            foreach (DataRow rowData in schema.Rows)
            {
                var columnName = rowData.ItemArray[0].ToString();
                var valueType = rowData.ItemArray[12] as Type;
                columns.Add(new DataColumn(columnName, valueType == null ? typeof(string) : valueType));
            }

            // Columns are added in the reader's field order, each matched by name from the list
            // built from the schema.
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var item = columns.Find(p => p.ColumnName == reader.GetName(i));
                Columns.Add(item);
            }
        }
    }
}
