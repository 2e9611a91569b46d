/*
 * Holds table data written out in XAML, columns with their types and rows of values, and turns it
 * into a DataTable when the document is serialized. DataSourceXaml keeps the lists, Column
 * resolves its type from a saved type name, and Row is a plain list of values in column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Rows")]
    public class DataSourceXaml : DataSource
    {
        /// <summary>
        /// A row value whose text equals this becomes DBNull in the table.
        /// </summary>
        public const string Null = "static.null";

        #region Properties

        public override bool IsStatic { get { return true; } }

        /// <summary>
        /// Not serialized itself; BeforeSerialize carries the columns and rows into the DataTable
        /// instead.
        /// </summary>
        [NonSerialized]
        private List<Column> _Columns;
        public List<Column> Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }

        [NonSerialized]
        private List<Row> _Rows;
        public List<Row> Rows
        {
            get { return _Rows; }
            set { _Rows = value; }
        }

        public DataSourceXaml()
        {
            Columns = new List<Column>();
            Rows = new List<Row>();
        }
        #endregion

        #region Methods

        public override DataTable BeforeSerialize()
        {
            DataTable table = new DataTable("DataSourceXaml");
            foreach (var c in Columns)
            {
                table.Columns.Add(new DataColumn(c.Name, c.Type));
            }

            foreach (Row r in Rows)
            {
                DataRow dtRow = table.NewRow();
                // A row with no values gets a default for every column rather than staying empty.
                if (r.Count == 0)
                {
                    AddDefault(table, dtRow);
                }
                else
                {
                    AddRow(dtRow, r);
                }
                table.Rows.Add(dtRow);
            }

            return table;
        }

        private void AddDefault(DataTable dataTable, DataRow dtRow)
        {
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                dtRow[i] = DefaultValue(dataTable.Columns[i].DataType);
            }
        }

        private void AddRow(DataRow dtRow, Row row)
        {
            int index = 0;
            foreach (var o in row)
            {
                // Values fill columns by position; a row shorter than the table leaves the
                // remaining cells at the new row's defaults.
                dtRow[index++] = o.ToString().Equals(Null) ? DBNull.Value : o;
            }
        }

        private object DefaultValue(Type type)
        {
            // Example: int gives 0, while int? and string give null.
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }

        #endregion Methods
    }

    public class Column
    {
        #region Fields

        private Type _Type;

        #endregion Fields

        #region Properties

        public string Name { get; set; }

        [XmlIgnore]
        public Type Type
        {
            // Resolved from TypeName on first read and cached; setting Type writes TypeName too,
            // so the two stay in step.
            get { return _Type ?? (_Type = Type.GetType(TypeName)); }
            set
            {
                _Type = value;
                TypeName = _Type.FullName;
            }
        }

        public string TypeName { get; set; }

        #endregion Properties
    }

    public class Row : List<Object> { }
}
