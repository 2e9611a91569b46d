/*
 * Adapts report findings for display. PsFinding<T> forwards Status, InsertStrings and Execute to
 * the Finding it wraps. PsDataTableFinding turns a table finding's Tests into a document Table
 * with fixed columns and rows. The extension maps finding statuses onto PsFinding statuses.
 */
using System;
using System.Data;
using System.Windows.Markup;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework.PS
{
    // The document model's types, not the framework's Table or the WPF Paragraph.
    using Table = Alvovio.Diag.Framework.PsDoc.Table;
    public class PsDataTableFinding : PsDataTableFinding<DataTableFinding>
    {
    }

    public abstract class PsDataTableFinding<T> : PsFinding<T> where T : Finding<DataTable>
    {
        public override Table Details
        {
            get
            {
                // Returns no details when only the status is wanted, when the finding produced no
                // table, or when the table has no columns.
                if (IsStatusOnly || Finding.Tests == null || Finding.Tests.Columns.Count == 0)
                    return null;

                return new Table
                {
                    AlternateStyle = true,
                    DataSource = new FixedDataSource
                    {
                        FixedColumns = GetColumns(),
                        FixedRows = GetRows(),
                    },
                };
            }
        }

        /// <summary>
        /// One column per DataTable column, using its name as the header and marked for
        /// translation.
        /// </summary>
        protected DataSourceColumn[] GetColumns()
        {
            int i = 0;
            var r = new DataSourceColumn[Finding.Tests.Columns.Count];
            foreach (DataColumn column in Finding.Tests.Columns)
                r[i++] = new DataSourceColumn(column.ColumnName, Translate.Yes);

            return r;
        }

        protected object[][] GetRows()
        {
            int i = 0;
            var rows = new object[Finding.Tests.Rows.Count][];
            foreach (DataRow row in Finding.Tests.Rows)
            {
                // ItemArray gives a fresh array, so writing nulls into it leaves the DataTable
                // itself unchanged.
                rows[i] = row.ItemArray;
                for (var j = 0; j < row.ItemArray.Length; j++)
                {
                    // DBNull cells become plain null before being handed to the document.
                    if (rows[i][j] != null && rows[i][j] is DBNull)
                        rows[i][j] = null;
                }

                ++i;
            }

            return rows;
        }
    }

    [ContentProperty("Finding")]
    public abstract class PsFinding<T> : DisplayPsFinding where T : Finding
    {
        /// <summary>
        /// Must be set before Status, InsertStrings or Execute are used, because all three read it
        /// directly.
        /// </summary>
        public T Finding { get; set; }

        public override Finding.StatusType Status 
        { 
            get { return Finding.Status; }
        }

        internal override System.Collections.Generic.Dictionary<string, string> InsertStrings
        {
            get { return Finding.InsertStrings; }
            set { Finding.InsertStrings = value; }
        }

        public override Finding.StatusType Execute(Db db)
        {
            return Finding.Execute(db);
        }
    }

    public abstract class DisplayPsFinding : DisplayFinding
    {
        public Boolean IsStatusOnly { get; set; }
        public Display Display { get; set; }
        public virtual Table Details { get { return null; } }
    }

    public static class DisplayPsFindingExtension
    {
        /// <summary>
        /// Both Error and Warning map to Failed, Ok maps to Ok, and NoData maps to NoData.
        /// </summary>
        public static PsFinding.StatusType ToPsFinding(this Finding.StatusType status)
        {
            switch (status)
            {
                case Finding.StatusType.Error:
                case Finding.StatusType.Warning:
                    return PsFinding.StatusType.Failed;
                case Finding.StatusType.Ok:
                    return PsFinding.StatusType.Ok;
                default:
                    return PsFinding.StatusType.NoData;
            }
        }
    }
}
