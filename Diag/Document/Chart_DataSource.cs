/*
 * Defines where a chart's data comes from. DataSource is the abstract base: IsStatic tells Chart
 * whether to turn the source into a stored table at serialization, and its virtual methods return
 * null unless overridden. DataSourceSql runs its Sql against a database opened from
 * Globals.UserSdb.Current. It renames result columns through MapColumnNames, optionally passes
 * column names through Language.AppendLT, and can also return a single scalar value.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Markup;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;
using System.Collections.Specialized;
using System.Data;
using Newtonsoft.Json;
using Alvovio.Diag.JsonConverters;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public abstract class DataSource
    {
        public abstract bool IsStatic { get; }

        public virtual System.Data.DataTable BeforeDisplay() { return null; }
        public virtual System.Data.DataTable BeforeSerialize() { return null; }
        public virtual object GetValue() { return null; }
    }

    [Serializable]
    [ContentProperty("Sql")]
    public class DataSourceSql : DataSource
    {
        /// <summary>
        /// Not static, so Chart keeps this source across serialization and the query runs again for
        /// each display.
        /// </summary>
        public override bool IsStatic { get { return false; } }
        public string Sql { get; set; }
        public ListDictionary MapColumnNames { get; set; }
        public bool IsLtAdded { get; set; }

        public DataSourceSql() { MapColumnNames = new ListDictionary(); }

        public override System.Data.DataTable BeforeDisplay()
        {
            using (var db = Globals.UserSdb.Current.OpenDb())
            {
                try
                {
                    var dt = Alvovio.Diag.Framework.Sql.ExecuteRows(db, Sql, Alvovio.Diag.Framework.DbException.Throw.Yes);
                    if (MapColumnNames != null)
                        Map(dt);
                    // AddLt works on the names Map has already renamed, so a mapped name is the
                    // one that gets the appended form.
                    if (IsLtAdded)
                        AddLt(dt);
                    return dt;
                }
                catch (Exception e) { e.ReportTo(Help.ReportException.To.AlvovioAndDb, db); }
            }
            // Reached only after a failure has been reported together with the database, so
            // callers get null rather than an exception.
            return null;
        }

        private void Map(System.Data.DataTable dt)
        {
            foreach (System.Collections.DictionaryEntry mcn in MapColumnNames)
            {
                // Map keys with no matching column are skipped; for example, a map of "cnt" to
                // "Count" renames column cnt to Count and does nothing when the result has no cnt
                // column.
                int idx = dt.Columns.IndexOf(mcn.Key.ToString());
                if (idx != -1)
                    dt.Columns[idx].ColumnName = mcn.Value.ToString();
            }
        }

        private void AddLt(System.Data.DataTable dt)
        {
            foreach (DataColumn column in dt.Columns)
            {
                // Names already accepted by Language.IsLtString are left alone, so running this
                // twice does not change them again.
                if (!Language.IsLtString(column.ColumnName))
                {
                    column.ColumnName = Language.AppendLT(column.ColumnName);
                    // The caption is kept equal to the new column name.
                    column.Caption = column.ColumnName;
                }
            }
        }

        public override object GetValue()
        {
            using (var db = Globals.UserSdb.Current.OpenDb())
            {
                try
                {
                    var dt = Alvovio.Diag.Framework.Sql.ExecuteRows(db, Sql, Alvovio.Diag.Framework.DbException.Throw.Yes);
                    // Returns the first column of the first row, or null when the query yields no
                    // rows or fails.
                    return dt.Rows.Count == 0 ? null : dt.Rows[0].ItemArray[0];
                }
                catch (Exception e) { e.ReportTo(Help.ReportException.To.AlvovioAndDb, db); }
            }
            return null;
        }
    }
}
