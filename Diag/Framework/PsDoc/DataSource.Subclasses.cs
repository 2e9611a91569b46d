/*
 * Reads tabular data for documents from a SQL query, a whole table or fixed in-memory arrays, and
 * merges one source's data into another. The database-backed kinds share a lazy cache: Columns and
 * Rows both call Populate, which opens the current user database once and keeps the returned
 * DataTable, so column names and row cells come from the same table and in the same positional
 * order. Subclasses supply the query through Populate(Db) and may rename columns or re-sort rows.
 * Merging copies whole tables between database files inside a destination transaction, while the
 * fixed kind appends rows it does not already hold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Xml.Serialization;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Framework.PsDoc
{
    [Serializable]
    public abstract class DbDataSource : DataSource
    {
        #region Properties

        /// <summary>
        /// Excluded from XML serialization, so it must be set again after deserialization before
        /// MergeData opens it.
        /// </summary>
        [XmlIgnore]
        public DbFile DbFile
        {
            get;
            set;
        }

        /// <summary>
        /// Single table to copy when another source is merged into this one; used alongside
        /// MergeTables, and both may be set.
        /// </summary>
        public string MergeTable
        {
            get;
            set;
        }

        /// <summary>
        /// When non-null, column headers are turned into translatable keys by Columns.
        /// </summary>
        public string AutoTranslateColumnHeaderPrefix
        {
            get;
            set;
        }
        public List<string> MergeTables { get; set; }

        public override IEnumerable<DataSourceColumn> Columns
        {
            get
            {
                // Populate returns false when no table could be produced, and then no columns are
                // yielded.
                if (Populate())
                {
                    foreach (DataColumn column in DataTable.Columns)
                    {
                        var columnName = MapColumnName(column.ColumnName);
                        // Names that already start with the excluded text or already end in _LT,
                        // _LTH or _LTHD are left as they are, so a header is never prefixed twice.
                        if (AutoTranslateColumnHeaderPrefix != null && !columnName.StartsWith("| ")
                            && !(columnName.EndsWith("_LT") || columnName.EndsWith("_LTH") || columnName.EndsWith("_LTHD")))
                        {
                            // Example: prefix "Rpt_" and mapped name "Size" gives "Rpt_Size_LT",
                            // which is then passed through FormatOption with "Size" as its
                            // argument.
                            columnName = AutoTranslateColumnHeaderPrefix + columnName + "_LT";
                            columnName = columnName.FormatOption(MapColumnName(column.ColumnName));
                        }

                        yield return new DataSourceColumn(columnName, Translate.Yes);
                    }
                }
            }
        }

        public override IEnumerable<IEnumerable<object>> Rows
        {
            get
            {
                if (Populate())
                {
                    // Sorting is applied before enumeration because DefaultView, not the raw row
                    // order, sets the order rows are yielded in.
                    SetSortOrder();
                    foreach (DataRowView view in DataTable.DefaultView)
                    {
                        // Cells are yielded by column index, matching the order in which Columns
                        // yields headers.
                        yield return EnumerateCells(view.Row);
                    }
                }
            }
        }

        #endregion

        #region Methods

        internal DbDataSource()
        {
        }

        /// <summary>
        /// Returns the table to display, or null when there is nothing to show; called at most once
        /// per cached result.
        /// </summary>
        protected abstract DataTable Populate(Db db);

        protected DataTable DataTable;

        private IEnumerable<object> EnumerateCells(DataRow row)
        {
            for (int col = 0, last = row.Table.Columns.Count; col < last; col++)
            {
                yield return row[col];
            }
        }

        /// <summary>
        /// Caches the first non-null table; if Populate(Db) returns null, each later call opens the
        /// database and tries again.
        /// </summary>
        bool Populate()
        {
            if (DataTable == null)
            {
                using (var db = Alvovio.Help.Globals.UserSdb.Current.Sdb.OpenDb())
                {
                    DataTable = Populate(db);
                }
            }
            return (DataTable != null);
        }

        protected virtual void SetSortOrder()
        {
        }

        protected virtual string MapColumnName(string name)
        {
            return name;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, so my"tab becomes
        /// "my""tab".
        /// </summary>
        protected static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Only another DbDataSource can be merged; its DbFile is the source, this DbFile the
        /// destination, and the table names come from the other source's settings.
        /// </summary>
        internal override void MergeData(DataSource dataSource)
        {
            var ds = dataSource as DbDataSource;
            if (ds == null)
                return;

            using (var dbSource = ds.DbFile.OpenDb())
            using (var dbDest = DbFile.OpenDb())
            {
                // All tables copied below go into the destination within one transaction, ended
                // after the last table.
                Sql.TransactionBegin(dbDest);

                if (!String.IsNullOrEmpty(ds.MergeTable))
                    TableMerge(ds.MergeTable, dbSource, dbDest);

                if (ds.MergeTables != null)
                {
                    foreach(var table in ds.MergeTables)
                        TableMerge(table, dbSource, dbDest);
                }

                Sql.TransactionEnd(dbDest);
            }
        }
        /// <summary>
        /// Copies every row of one table; null or empty names are ignored.
        /// </summary>
        internal void TableMerge(string mergeTable, Db dbSource, Db dbDest)
        {
            if (string.IsNullOrEmpty(mergeTable))
                return;

            using (var sql = new Sql(dbSource)
            {
                SelectStr = string.Format("Select * from {0}", QuoteIdentifier(mergeTable))
            })
            {
                try
                {
                    var fileTable = sql.ExecuteRows();
                    // The DataTable is named after the source table so Insert writes into the
                    // table of the same name in the destination.
                    fileTable.TableName = mergeTable;
                    fileTable.Insert(dbDest);
                }
                catch
                {
                    //MergeTable may not exist in file; skip
                }
            }
        }
        #endregion
    }

    [Serializable]
    public sealed class SqlDataSource : DbDataSource
    {
        #region Properties

        public string Sql { get; set; }

        /// <summary>
        /// Runs Sql as given; an empty query yields null, so the source shows no columns or rows.
        /// </summary>
        protected override DataTable Populate(Db db)
        {
            if (string.IsNullOrEmpty(Sql))
                return null;

            using (var sql = new SqlInst(db)
            {
                SelectStr = Sql
            })
            {
                return sql.ExecuteRows();
            }
        }

        #endregion
    }

    [Serializable]
    public sealed class SqlDataSourceWithSectionLinks : DbDataSource
    {
        #region Properties

        public string Sql { get; set; }
        /// <summary>
        /// Zero-based index of the column whose values become section links.
        /// </summary>
        public int SectionIdColumn { get; set; }

        protected override DataTable Populate(Db db)
        {
            if (string.IsNullOrEmpty(Sql))
                return null;

            using (var sql = new SqlInst(db)
            {
                SelectStr = Sql
            })
            {
                var dataTable = sql.ExecuteRows();

                try
                {
                    var newDataTable = new DataTable();
                    int index = 0;
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        // The link column is retyped to object so it can hold SectionLink values
                        // instead of its original data type.
                        var type = index == SectionIdColumn ? typeof(object) : column.DataType;
                        newDataTable.Columns.Add(new DataColumn(column.ColumnName, type));
                        index++;
                    }

                    foreach (DataRow row in dataTable.Rows)
                    {
                        var newRow = newDataTable.NewRow();
                        newRow.ItemArray = row.ItemArray;
                        // Null becomes an empty id; other values, including database nulls, are
                        // turned into text. Example: with SectionIdColumn 1, a row ("Intro", 12)
                        // becomes ("Intro", SectionLink("12")).
                        string sectionId = (newRow[SectionIdColumn] ?? "").ToString();
                        newRow[SectionIdColumn] = new SectionLink(sectionId) { Format = SectionLink.FormatType.Numeric };
                        newDataTable.Rows.Add(newRow);
                    }

                    // Initial view order is descending by the link column's name, taken from the
                    // source table.
                    newDataTable.DefaultView.Sort = dataTable.Columns[SectionIdColumn].ColumnName + " DESC";
                    return newDataTable;
                }
                catch
                {
                }
                // Reached when conversion throws, for example when SectionIdColumn is out of
                // range; the unconverted query result is then shown.
                return dataTable;
            }
        }

        protected override void SetSortOrder()
        {
            try
            {
                //need to re-sort; list re-ordered by hyperlink customizer
                DataTable.DefaultView.Sort = DataTable.Columns[SectionIdColumn].ColumnName + " DESC";
                // The view is left ascending by the link column; any failure, such as a bad column
                // index, leaves the current order.
                DataTable.DefaultView.Sort = DataTable.Columns[SectionIdColumn].ColumnName + " ASC";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enumerating Rows here runs Populate, so listing child elements may open the database;
        /// cells that are Element instances are returned after the base children.
        /// </summary>
        public override IEnumerable<Element> GetChildElements()
        {
            foreach (Element child in base.GetChildElements())
                yield return child;

            if (Rows != null)
                foreach (var row in Rows)
                    if (row != null)
                        foreach (var cell in row)
                            if (cell is Element)
                                yield return cell as Element;
        }

        #endregion
    }

    /// <summary>
    /// Key/value pair used to serialize a dictionary as an array of elements.
    /// </summary>
    public class StringPair
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    [Serializable]
    public sealed class TableDataSource : DbDataSource
    {
        #region Properties

        public string TableName { get; set; }


        /// <summary>
        /// Maps database column names to display names; kept out of XML because SerializedColumnMap
        /// carries it.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> ColumnMap { get; set; }

        /// <summary>
        /// Serializable form of ColumnMap: setting null clears the map, and for repeated keys the
        /// last pair wins.
        /// </summary>
        public StringPair[] SerializedColumnMap
        {
            set
            {
                if (value == null)
                {
                    ColumnMap = null;
                    return;

                }

                ColumnMap = new Dictionary<string, string>();

                foreach (var item in value)
                    ColumnMap[item.Key] = item.Value;
            }
            get
            {
                if (ColumnMap == null)
                    return null;

                // Builds a fresh array on each read, so changes to the returned pairs do not reach
                // ColumnMap.
                return ColumnMap.ToList().ConvertAll(kvp => new StringPair { Key = kvp.Key, Value = kvp.Value, }).ToArray();
            }
        }

        protected override DataTable Populate(Db db)
        {
            if (string.IsNullOrEmpty(TableName))
                return null;

            using (var sql = new SqlInst(db)
            {
                SelectStr = "SELECT * FROM " + QuoteIdentifier(TableName)
            })
            {
                return sql.ExecuteRows();
            }
        }

        /// <summary>
        /// Names without an entry, or with no map at all, pass through unchanged.
        /// </summary>
        protected override string MapColumnName(string name)
        {
            string mappedName;
            if (ColumnMap != null && ColumnMap.TryGetValue(name, out mappedName))
                return mappedName;
            return name;
        }

        #endregion
    }

    [Serializable]
    public sealed class FixedDataSource : DataSource
    {
        #region Constructor

        public FixedDataSource()
        {
        }

        /// <summary>
        /// The arrays are copied so later changes to the caller's arrays are not seen, but the cell
        /// objects themselves are shared.
        /// </summary>
        public FixedDataSource(DataSourceColumn[] columns, params object[][] rows)
        {
            FixedColumns = CloneArray(columns);
            FixedRows = Clone2dArray(rows);
        }

        #endregion

        #region Properties

        public DataSourceColumn[] FixedColumns { get; set; }

        public object[][] FixedRows { get; set; }

        public override IEnumerable<DataSourceColumn> Columns
        {
            get
            {
                // Returned as the stored array itself, which may be null.
                return FixedColumns;
            }
        }

        public override IEnumerable<IEnumerable<object>> Rows
        {
            get
            {
                return FixedRows;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends the other source's rows that this source lacks; nothing changes when every
        /// incoming row is already present.
        /// </summary>
        internal override void MergeData(DataSource dataSource)
        {
            var ds = dataSource as FixedDataSource;
            if (ds == null)
                return;

            var items = ItemsToMerge(ds);
            if (items.Length == 0)
                return;

            FixedRows = Add2dArray(FixedRows, items);
        }

        /// <summary>
        /// Each incoming row is checked only against rows already held, so two equal incoming rows
        /// are both added.
        /// </summary>
        private object[][] ItemsToMerge(FixedDataSource ds)
        {
            List<object> list = new List<object>();
            foreach (var addRow in ds.FixedRows ?? new object[0][])
            {
                bool duplicate = false;
                foreach (var row in FixedRows ?? new object[0][])
                {
                    if (AreEqual(addRow, row))
                    {
                        duplicate = true;
                        break;
                    }
                }
                if(!duplicate)
                    list.Add(addRow);
            }

            return CloneList(list);            
        }

        /// <summary>
        /// Compares position by position over row1's length using Equals; two nulls count as equal,
        /// one null does not.
        /// </summary>
        private bool AreEqual(object[] row1, object[] row2)
        {
            for (int i = 0; i < row1.Length; i++)
            {
                var item1 = row1[i];
                var item2 = row2[i];
                if (item1 == null && item2 == null)
                    continue;
                if (item1 == null || item2 == null)
                    return false;
                if (!item1.Equals(item2))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the row references into a jagged array; Add2dArray then copies each row.
        /// </summary>
        private object[][] CloneList(List<object> list)
        {
            object[][] result = new object[list.Count][];
            Array.Copy(list.ToArray(), result, list.Count);
            return result;
        }

        public override IEnumerable<Element> GetChildElements()
        {
            foreach (Element child in base.GetChildElements())
                yield return child;

            if (Rows != null)
                foreach (var row in Rows)
                    if (row != null)
                        foreach (var cell in row)
                            if (cell is Element)
                                yield return cell as Element;
        }

        /// <summary>
        /// Shallow copy: a new array holding the same element references; null stays null.
        /// </summary>
        T[] CloneArray<T>(T[] source)
        {
            if (source == null)
                return null;

            var clone = new T[source.Length];
            Array.Copy(source, clone, source.Length);
            return clone;
        }

        T[][] Clone2dArray<T>(T[][] source)
        {
            if (source == null)
                return null;

            var clone = new T[source.Length][];
            for (int i = 0; i < source.Length; i++)
                clone[i] = CloneArray(source[i]);
            return clone;
        }

        /// <summary>
        /// Example: 3 existing rows and 2 added give 5 rows, indexes 0 to 2 copied from source and
        /// 3 to 4 from add.
        /// </summary>
        T[][] Add2dArray<T>(T[][] source, T[][] add)
        {
            if (source == null)
                return null;

            int length = source.Length + add.Length;
            var clone = new T[length][];
            for (int i = 0; i < source.Length; i++)
                clone[i] = CloneArray(source[i]);
            int addIndex = 0;
            for (int row = source.Length; row < length; row++)
                clone[row] = CloneArray(add[addIndex++]);

            return clone;
        }

        #endregion
    }
}
