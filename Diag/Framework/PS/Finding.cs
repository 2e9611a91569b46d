using System.Collections.Generic;
using System.Data;
using System.Windows.Markup;

namespace Alvovio.Diag.Framework.PS
{
    /// <summary>
    /// A check run over a report database; Execute sets and returns its Status.
    /// </summary>
    public abstract class Finding
    {
        public enum StatusType { NoData, Ok, Warning, Error }

        public StatusType Status { get; protected set; }

        /// <summary>
        /// {key} placeholders of the finding's query and their text.
        /// </summary>
        public Dictionary<string, string> InsertStrings { get; set; }

        public abstract StatusType Execute(Db db);
    }

    /// <summary>
    /// A finding whose result (Tests) is a T.
    /// </summary>
    public abstract class Finding<T> : Finding
    {
        public T Tests { get; set; }
    }

    /// <summary>
    /// A finding whose result is a table: every row is a problem found, no rows is Ok and no table
    /// is NoData.
    /// </summary>
    public class DataTableFinding : Finding<DataTable>
    {
        public override StatusType Execute(Db db)
        {
            Status = Tests == null ? StatusType.NoData : Tests.Rows.Count > 0 ? StatusType.Error : StatusType.Ok;
            return Status;
        }
    }

    /// <summary>
    /// Runs its Sql, with the insert strings put in, over the report database; a query that
    /// cannot run gives NoData.
    /// </summary>
    [ContentProperty("Sql")]
    public class SqlFinding : DataTableFinding
    {
        public string Sql { get; set; }

        public override StatusType Execute(Db db)
        {
            string sql = Sql;
            if (InsertStrings != null)
                foreach (var insert in InsertStrings)
                    sql = sql.Replace("{" + insert.Key + "}", insert.Value);
            try
            {
                Tests = Alvovio.Diag.Framework.Sql.ExecuteRows(db, sql, DbException.Throw.Yes);
            }
            catch (DbException)
            {
                Tests = null;
            }
            return base.Execute(db);
        }
    }

    /// <summary>
    /// A finding as the report shows it.
    /// </summary>
    public abstract class DisplayFinding
    {
        public abstract Finding.StatusType Status { get; }
        internal abstract Dictionary<string, string> InsertStrings { get; set; }
        public abstract Finding.StatusType Execute(Db db);
    }
}
