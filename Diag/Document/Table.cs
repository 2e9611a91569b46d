/*
 * A document table element whose content is a DataTable, either set directly or produced by a
 * DataSource. BeforeDisplay and BeforeSerialize fill DataTable from the source at the matching
 * stage, and NullCheck puts a one-column placeholder in when nothing came back. Styles, title,
 * display flags and lists of merged cell ranges tell a formatter how to draw it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("DataSource")]
    public class Table : Element, IBeforeDisplay, IBeforeSerialize
    {
        #region Fields

        DataTable _DataTable;

        #endregion Fields

        #region Methods

        #region Properties
        
        /// <summary>
        /// The binary remoting format makes a serialized DataTable be written in binary rather than
        /// XML.
        /// </summary>
        public DataTable DataTable { get { return _DataTable; } set { _DataTable = value; if (_DataTable != null) { _DataTable.RemotingFormat = SerializationFormat.Binary; } } }

        public DataSource DataSource { get; set; }

        public TextStyle HeaderStyle { get; set; }

        public TextStyle TextStyle { get; set; }

        public Text Title { get; set; }

        public float? LineSpacingBefore { get; set; }

        public bool AlternateStyle { get; set; }

        public bool IsDataSourceData { get; set; }

        /// <summary>
        /// Flags can be combined, e.g. IfNoRows | Head is 6.
        /// </summary>
        [Flags]
        public enum DoNotDisplayType
        {
            IfNoData = 1,
            IfNoRows = 2,
            // The table's head or its data rows are not shown.
            Head = 4,
            Data = 8,
        }

        public DoNotDisplayType DoNotDisplay { get; set; }

        public List<MergeRow> MergedRows { get; set; }

        public List<MergeColumn> MergedColumns { get; set; }

        #endregion Properties

        public Table()
        {
            MergedRows = new List<MergeRow>();
            MergedColumns = new List<MergeColumn>();
        }

        public Table(DataTable dataTable) : this()
        {
            DataTable = dataTable;
            NullCheck();
        }

        #region Implement IBeforeDisplay
        public void BeforeDisplay()
        {
            // A table already filled, directly or by an earlier call, is not queried again.
            if (DataTable != null) {
                return;
            }

            if (DataSource == null)
            {
                NullCheck();
                return;
            }
            DataTable = DataSource.BeforeDisplay();
            NullCheck();
        }
        #endregion

        #region Implement IBeforeSeriazlize
        public void BeforeSerialize()
        {
            // Only static sources are turned into data here; a live source is left in place for
            // BeforeDisplay to query.
            if (DataSource == null || !DataSource.IsStatic) {
                return;
            }

            if (DataSource == null)
            {
                NullCheck();
                return;
            }
            DataTable = DataSource.BeforeSerialize();
            NullCheck();
            // Dropping the source leaves the built DataTable as the only copy that gets
            // serialized.
            DataSource = null;
        }
        #endregion

        /// <summary>
        /// IsDataSourceData becomes true here only when real data exists; the placeholder case
        /// leaves it as it was.
        /// </summary>
        private void NullCheck()
        {
            if (DataTable == null)
            {
                // The placeholder has a single column named NoDataFound_LT and no rows.
                DataTable = new DataTable { Columns = { new DataColumn("NoDataFound_LT") } };
            }
            else
            {
                IsDataSourceData = true;
            }
        }
        #endregion Methods

        #region MergeRow

        [Serializable]
        public class MergeRow
        {
            #region Properties

            public Alignment Alignment { get; set; }

            public int Column { get; set; }

            public int Start { get; set; }

            public int End { get; set; }

            public MergeRow()
            {
            }

            /// <summary>
            /// Merges the cells of one column from row Start to row End.
            /// </summary>
            public MergeRow(int column, int start, int end, Alignment alignment = Alignment.None)
            {
                Alignment = alignment;
                Column = column;
                Start = start;
                End = end;
            }

            #endregion Properties
        }
        #endregion MergeRow

        #region MergeColumn
        [Serializable]
        public class MergeColumn
        {
            #region Properties

            public Alignment Alignment { get; set; }

            public int Row { get; set; }

            public int Start { get; set; }

            public int End { get; set; }

            public MergeColumn()
            {
            }

            /// <summary>
            /// Merges the cells of one row from column Start to column End.
            /// </summary>
            public MergeColumn(int row, int start, int end, Alignment alignment = Alignment.None)
            {
                Alignment = alignment;
                Row = row;
                Start = start;
                End = end;
            }

            #endregion Properties
        }
        #endregion MergeColumn
    }
}
