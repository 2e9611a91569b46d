/*
 * Builds grid views from SQL descriptions declared in XAML. Each ScSqlView gives a table, select
 * fields, an optional join, a where clause and an ordering, plus the view's source and path. When
 * run, ScSqlViewsDc turns each entry in list order into a Sql query and writes an ScGridView for
 * it to the database.
 */
using System.Collections.Generic;
using System.Windows.Markup;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;

namespace Alvovio.Diag.Framework
{
    public class ScSqlView
    {
        public string Path { get; set; }
        public string ViewSource { get; set; }
        public string SqlTable { get; set; }
        public string SqlSelectFields { get; set; }
        public string SqlOrderBy { get; set; }
        public string SqlWhere { get; set; }
        public string SqlJoin { get; set; }

        public ScSqlView()
        {

        }
    }

    [ContentProperty("ScSqlViews")]
    public class ScSqlViewsDc : Collector
    {
        public List<ScSqlView> ScSqlViews { get; private set; }
        public override string ProgressOperation { get { return "CreatingViews_LT".Translate(); } }
        protected override bool AddNameToSource { get { return true; } }

        public ScSqlViewsDc()
        {
            ScSqlViews = new List<ScSqlView>();
        }

        public override SdCmdTbl.Status Run()
        {
            foreach (var sqlView in ScSqlViews)
            {
                var sql = new Sql(Db, sqlView.SqlTable);
                // SqlSelectFields is one string, turned into an array of field names by
                // SdString.ToArray.
                sql.AddFields(SdString.ToArray(sqlView.SqlSelectFields));
                // Order-by is added only when one is given, as a single entry in OrderByList.
                if (sqlView.SqlOrderBy != null)
                {
                    sql.OrderByList.Add(sqlView.SqlOrderBy);
                }
                sql.Join(sqlView.SqlJoin);
                sql.Where = new SqlWhere(sqlView.SqlWhere);
                // The ViewSource string becomes the view's ObjectName, so the views are not
                // sourced from this collector.
                ScGridView view = new ScGridView(sql, new ObjectName(sqlView.ViewSource), sqlView.Path);
                view.Write(Db);
            }

            return Status.Ok;
        }
    }
}
