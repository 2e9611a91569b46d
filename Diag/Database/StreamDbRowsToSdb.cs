using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Database
{
    /// <summary>
    /// Writes rows read from another database, in batches, into a table of the report database
    /// shaped like the source result.
    /// </summary>
    public class StreamDbRowsToSdb
    {
        readonly Db _Db;
        DataTable _Table;

        public StreamDbRowsToSdb(Db db)
        {
            _Db = db;
        }

        /// <summary>
        /// Makes the destination table from the result's columns (kept when it exists) and takes
        /// it as the table the rows go to.
        /// </summary>
        public void CreateTableForStreaming(DataTable dt)
        {
            dt.Create(_Db);
            _Table = dt;
        }

        /// <summary>
        /// Inserts each row, its values in the order of the table's columns.
        /// </summary>
        public void StreamRowsToSdb(List<List<object>> rows)
        {
            if (_Table == null)
                throw new InvalidOperationException("No table to stream the rows to; CreateTableForStreaming was not called.");
            foreach (var row in rows)
            {
                using (var sql = new Sql(_Db, _Table.TableName))
                {
                    for (int i = 0; i < row.Count && i < _Table.Columns.Count; i++)
                    {
                        sql.AddField(_Table.Columns[i].ColumnName, row[i]);
                    }
                    sql.Insert(DbException.Throw.Yes);
                }
            }
        }
    }
}
