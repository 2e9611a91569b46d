/*
 * WPF-side counterparts of the report grid types. IValueConverters turn report-grid cell settings
 * (status size, thickness, font size, bold flag, wrap mode) into WPF values, returning null when
 * the input has the wrong type. TestResultGrid flattens an ShGrid into a list of rows. A row
 * holding a non-empty nested grid becomes an expander header row plus a content row whose
 * IsVisible is bound to the header's IsExpanded. GetTestText walks the rows to produce
 * tab-separated text, going one tab deeper for each nested grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Diag.Ui.Net3.ReportGrid;
using Alvovio.Help;

// Defines WPF classes corresponding to the report grid classes in LibShared

namespace Alvovio.Diag.Ui.Net3.ReportGrid
{
    public class StatusSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A boxed value of another type throws on unboxing, and the catch turns that into
                // null.
                StatusCell.SizeType size_type = (StatusCell.SizeType)value;
                return (int)size_type;
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter supports only one direction.
            throw new NotSupportedException();
        }
    }

    public class MarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast gives null for any other type, so no exception is possible here and null
            // is returned.
            Alvovio.Diag.Framework.Grid.Thickness drg_thickness = value as Alvovio.Diag.Framework.Grid.Thickness;
            if (drg_thickness != null)
            {
                return new System.Windows.Thickness(drg_thickness.Left, drg_thickness.Top, drg_thickness.Right, drg_thickness.Bottom);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing a non-Thickness value throws, and the catch returns null.
                System.Windows.Thickness wpf_thickness = (System.Windows.Thickness)value;
                return new Alvovio.Diag.Framework.Grid.Thickness(wpf_thickness.Left, wpf_thickness.Top, wpf_thickness.Right, wpf_thickness.Bottom);
            }
            catch
            {
                return null;
            }
        }
    }

    public class FontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int iv = (int)value;
                // A stored size of 0 converts to null instead of a zero size. For example, 12
                // becomes 12.0 and 0 becomes null.
                if (iv == 0)
                {
                    return null;
                }
                else
                {
                    return (double)iv;
                }
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The cast truncates, so 12.7 maps back to 12.
                return (int)((double)value);
            }
            catch
            {
                return null;
            }
        }
    }

    public class FontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return ((bool)value) ? FontWeights.Bold : FontWeights.Normal;
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any weight other than Normal maps back to true, so SemiBold round-trips as Bold.
                return ((FontWeight)value) != FontWeights.Normal;
            }
            catch
            {
                return null;
            }
        }
    }

    public class TextWrappingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only WordWrap and WrapAnywhere wrap. Every other WrapType value gives NoWrap.
                switch ((TextCell.WrapType)value)
                {
                    case TextCell.WrapType.WordWrap:
                        return TextWrapping.Wrap;
                    case TextCell.WrapType.WrapAnywhere:
                        return TextWrapping.WrapWithOverflow;
                    default:
                        return TextWrapping.NoWrap;
                }
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                TextWrapping text_wrapping = (TextWrapping)value;
                switch (text_wrapping)
                {
                    case TextWrapping.NoWrap:
                        return TextCell.WrapType.None;
                    case TextWrapping.Wrap:
                        return TextCell.WrapType.WordWrap;
                    // The default covers WrapWithOverflow, so it and WrapAnywhere map to each
                    // other in both directions.
                    default:
                        return TextCell.WrapType.WrapAnywhere;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Provides copyable text for a test result via GetTestText, and supplies Columns, Headers and
    /// Rows for binding.
    /// </summary>
    public class TestResultGrid : ICopyableReportTest
    {
        public TestResultGrid(TestResults testresult)
        {
            // The grid must be filled before it is read on the next line, or Init would see an
            // unfilled grid.
            testresult.FillGridWithResults();
            Init(testresult.Grid);
        }

        // only used within assembly
        internal TestResultGrid(ShGrid grid)
        {
            Init(grid);
        }

        private void Init(ShGrid grid)
        {
            // A null grid leaves Headers and Rows null, which GetTestText checks for.
            if (grid != null)
            {
                if (grid.ShowHeaders)
                {
                    this.Headers = grid.Headers;
                    // Two columns are added to the header count. For example, 3 headers give 5
                    // columns, and a null header list gives 2.
                    this.Columns = (this.Headers == null) ? 2 : this.Headers.Count + 2;
                }

                this.Rows = new List<TestResultGridRow>();

                foreach (Row row in grid.Rows)
                {
                    AddTest(row);
                }
            }
        }

        public int Columns { get; set; }

        public List<Header> Headers { get; private set; }

        public List<TestResultGridRow> Rows { get; private set; }

        private void AddTest(Row row)
        {
            if (row != null && row.Cells != null)
            {
                // Columns grows to the widest row plus 2. For example, 5 from headers, then a row
                // of 4 cells raises it to 6. Without headers it starts at 0 and only rows set it.
                this.Columns = Math.Max(this.Columns, row.Cells.Count + 2);

                ShGrid expander_content = null;

                // this is a sharp approach to determine if the row is an "expander" (if a row has a content grid it's an expander)

                foreach (Cell cell in row.Cells)
                {
                    // The first ShGridCell with a nested grid wins, and later ones in the row are
                    // ignored.
                    ShGridCell grid_cell = cell as ShGridCell;
                    if (grid_cell != null && grid_cell.ShGrid != null)
                    {
                        expander_content = grid_cell.ShGrid;
                        break;
                    }
                }

                // "expander" row.  create an expander header row and content row and put those rows in the grid.
                if (expander_content != null && expander_content.HasContent)
                {
                    // The header row is added before its content row, and the content row takes
                    // the header so it can bind to IsExpanded.
                    TestResultExpanderHeaderRow header_row = new TestResultExpanderHeaderRow(row);
                    this.Rows.Add(header_row);
                    this.Rows.Add(new TestResultExpanderContentRow(expander_content, header_row));
                }

                // normal row.  create a standard grid row and put it in the grid
                else
                {
                    // This also covers a row whose nested grid has no content.
                    this.Rows.Add(new TestResultGridRow(row));
                }
            }
        }

        public string GetTestText(int indent, DbLang local, DbLang sdb)
        {
            var sb = new StringBuilder();
            string prefix = new string('\t', indent);

            // Each header is preceded by a tab, so the first column is left empty. For example,
            // indent 1 with headers A and B gives "\t\tA\tB". Headers are translated with sdb
            // only.
            if (this.Headers != null)
            {
                sb.Append(prefix);
                foreach (var header in this.Headers)
                {
                    sb.Append('\t');
                    sb.Append(header.Text.Translate(sdb));
                }
                sb.AppendLine();
            }

            if (this.Rows != null)
            {
                foreach (TestResultGridRow row in this.Rows)
                {
                    // Content rows override GetRowText, so nested grids are written here
                    // recursively.
                    sb.Append(row.GetRowText(indent, local, sdb));
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Derives from DependencyObject so that subclasses can declare dependency properties and
    /// bindings.
    /// </summary>
    public class TestResultGridRow : DependencyObject
    {
        // only used within assembly
        public TestResultGridRow(Row row)
        {
            Cells = row.Cells;
        }

        public List<Cell> Cells { get; set; }

        // allow subclassing within the assembly without creating an instance of base class
        protected TestResultGridRow()
        {
        }

        // virtual so that expander rows/grids can generate row text
        internal virtual string GetRowText(int indent, DbLang local, DbLang sdb)
        {
            var sb = new StringBuilder();
            // A single LtStringEx is shared by all cells of the row.
            var ltStringEx = new LtStringEx();

            // Null Cells yields an empty string with no line break.
            if (this.Cells != null)
            {
                sb.Append(new string('\t', indent));
                bool first_cell = true;
                foreach (Cell cell in this.Cells)
                {
                    string celltext = cell.GetCellText(local, sdb, ltStringEx);
                    // Null cell text is skipped along with its tab, so later cells shift left. For
                    // example, cells "a", null and "c" give "a\tc".
                    if (celltext != null)
                    {
                        if (!first_cell)
                        {
                            sb.Append('\t');
                        }
                        sb.Append(celltext);

                        first_cell = false;
                    }
                }
                // The line is ended even when every cell returned null, leaving only the indent.
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }

    public class TestResultExpanderHeaderRow : TestResultGridRow
    {
        // only used within assembly
        public TestResultExpanderHeaderRow(Row row)
            : base(row)
        {
        }

        public bool IsExpanded
        {
            get { return (bool)this.GetValue(IsExpandedProperty); }
            set { this.SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so IsExpanded defaults to false and content rows start
        /// hidden.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded",
                                        typeof(bool),
                                        typeof(TestResultExpanderHeaderRow));
    }

    public class TestResultExpanderContentRow : TestResultGridRow
    {
        /// <summary>
        /// Uses the base class's parameterless constructor, so Cells stays null and the row's text
        /// comes from its nested grid.
        /// </summary>
        public TestResultExpanderContentRow(ShGrid content, TestResultExpanderHeaderRow header)
        {
            // IsVisible mirrors the header state
            BindingOperations.SetBinding(this, TestResultExpanderContentRow.IsVisibleProperty, new Binding("IsExpanded") { Source = header });

            // The nested TestResultGrid applies the same expander handling, so nesting can go to
            // any depth.
            this.Grid = new TestResultGrid(content);
        }

        public TestResultGrid Grid { get; set; }

        public bool IsVisible
        {
            get { return (bool)this.GetValue(IsVisibleProperty); }
            set { this.SetValue(IsVisibleProperty, value); }
        }

        internal override string GetRowText(int indent, DbLang local, DbLang sdb)
        {
            if (this.Grid != null)
            {
                // Nested rows are written one tab deeper. For example, top-level rows at indent 0
                // put their nested rows at indent 1.
                return this.Grid.GetTestText(indent + 1, local, sdb);
            }
            return "";
        }

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible",
                                        typeof(bool),
                                        typeof(TestResultExpanderContentRow));
    }
}
