/*
 * Fills a Word table in the document with query results from the current user database. OnModify
 * finds the table whose description equals the element's TableName, runs either the element's own
 * SQL or a select of every column in SqlTable, and appends one Word row per result row. A missing
 * table or a failed query leaves the document as it was.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Table = Novacode.Table;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net4
{
    class DocXTable : DocX<PsSqlTable>
    {
        
        #region IDocXModify Members

        protected override void OnModify(DocX docX)
        {
            Table table = GetTable(docX);
            if (table == null)
            {
                return;
            }
            DataTable dt  = null;

            // The database is disposed when this block ends, before any Word rows are written; the
            // query result lives on in dt.
            using (Db db = Globals.UserSdb.Current.OpenDb())
            {
                try
                {
                    var sqlStr = string.IsNullOrEmpty(Element.Sql)
                          ? string.Format("select * from {0}", Element.SqlTable)
                          : Element.Sql;

                    dt = Sql.ExecuteRows(db, sqlStr, DbException.Throw.Sdr);
                }
                catch (Exception ex)
                {
                    // The error is reported and dt stays null, so no rows are added to the table.
                    ex.ReportTo(ReportException.To.MessageBoxStackTrace);
                }
            }

            if (dt != null)
                Update(table, dt);

        }

        private String GetListOfTables(DocX docX)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Table table in docX.Tables)
            {
                if (!String.IsNullOrEmpty(table.TableDescription))
                {
                    sb.AppendLine(table.TableDescription);
                }
            }

            return sb.ToString();
        }

        private Table GetTable(DocX docX)
        {
            foreach( Table table in docX.Tables )
            {
                // Exact, case-sensitive match on the description; the first match wins, and null
                // means no table carries the name.
                if( !String.IsNullOrEmpty(table.TableDescription) && table.TableDescription == Element.TableName)
                    return table;
            }

            return null;
        }

        private void Update( Table table, DataTable dt)
        {
            if (dt.Rows.Count == 0)
            {
                AddNoData(table);
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Update(table, dr);
                }
            }
        }

        private void AddNoData(Table table)
        {
        }

        private void Update(Table table, DataRow dr)
        {
            Row r = table.InsertRow();

            int i = 0;

            // Cells fill left to right and values past the table's column count are dropped, e.g.
            // a five-column result row written into a three-column table keeps only its first
            // three values; each value is appended as text to the cell's first paragraph.
            foreach (object o in dr.ItemArray)
            {
                if (i >= table.ColumnCount)
                {
                    break;
                }

                r.Cells[i++].Paragraphs.First().Append(o.ToString());
            }
        }
        #endregion
    }
}
