/*
 * Renders a BarChart element's DataTable as a native Word bar chart. The first column of each row
 * is a category label, and each further column becomes one series named by its translated caption.
 * CreateRowMajorSeries builds the series, a zero-valued placeholder series is added when the list
 * is empty, and the chart is configured and then inserted after an empty keep-with-next paragraph.
 * Building series and inserting the chart both run inside OverrideCurrentCulture.
 */
using System.Collections.Generic;
using System.Data;
using Novacode;
using Alvovio.Diag.Ui.Net4;

namespace Alvovio.Diag.Document.Word
{
    internal class BarChartFormatter : Formatter<BarChart>
    {
        protected override void OnAdd(BarChart element, WordDocSettings wordDocSettings)
        {
            // A missing or row-less table writes nothing at all, not even the spacer paragraph.
            if (element.DataTable == null || element.DataTable.Rows.Count == 0) { return; }

            List<string> categories;
            List<Series> series = CreateSeries(element, out categories);
            // A null result means the table has no data columns beyond the label column, or no
            // rows.
            if (series == null) { return;}

            // When the placeholder series was added, no legend is created.
            bool noData = AddDummySeriesIfNeeded(series, categories);

            var chart = new Novacode.BarChart();
            string title = "";
            if (element.Title != null)
            {
                title = element.Title.GetTranslated();
            }
            using (new OverrideCurrentCulture())
            {
                foreach(var s in series)
                    chart.AddSeries(s);
            }
            chart.View3D = false;
            if (noData == false)
            {
                chart.AddLegend(ChartLegendPosition.Right, false);
            }
            chart.BarGrouping = BarGrouping.Standard;



            // Horizontal orientation turns the bars sideways and moves the legend below the chart.
            if (element.Orientation == BarChart.OrientationType.Horizontal)
            {
                chart.BarDirection = BarDirection.Bar;
                chart.Legend.Position = ChartLegendPosition.Bottom;
            }

            //insert a empty paragraph so that chart is not on title paragraph.
            wordDocSettings.DocX.InsertParagraph().KeepWithNext(true);
            if (!string.IsNullOrEmpty(title))
            {
                chart.SetTitle(title);
            }

            using (new OverrideCurrentCulture())
            {
                wordDocSettings.DocX.InsertChart(chart);
            }
        }
        private bool AddDummySeriesIfNeeded(List<Series> series, List<string> categories)
        {
            bool dummyAdded = false;
            // Zero-valued placeholder: every category label is replaced by the same text, so the
            // chart still has an axis to draw.
            if (series.Count == 0)
            {
                List<object> values = new List<object>();
                foreach (string cat in categories) { values.Add(0); }
                string noDataTxt = "No Data Found";
                using (new OverrideCurrentCulture())
                {
                    var s = new Series(noDataTxt);
                    s.Bind(categories.ConvertAll<string>(c => noDataTxt), values);
                    series.Add(s);
                }
                dummyAdded = true;
            }
            return dummyAdded;
        }

        private List<Series> CreateSeries(BarChart barChart, out List<string> categories)
        {
            return CreateRowMajorSeries(barChart, out categories);
        }

        /// <summary>
        /// Worked example: columns Name, A, B and rows (x,1,2), (y,3,4). After the reversals, the
        /// series names are [B,A] and the categories are [y,x]. Row x puts 1 in columns[1] and 2 in
        /// columns[0], so columns[0]=[2,4] and columns[1]=[1,3]. Reversing each list gives B:[4,2]
        /// and A:[3,1], which bind to y and x. Every value stays paired with its own row and
        /// column, while the order of series and categories is flipped.
        /// </summary>
        private List<Series> CreateRowMajorSeries(BarChart barChart, out List<string> categories)
        {
            categories = new List<string>();
            List<string> serieNames = GetColumnHeaders(barChart);
            if (serieNames.Count <= 0) { return null; }
            categories = GetRowHeaders(barChart);
            if (categories.Count <= 0) { return null; }
            categories.Reverse();
            serieNames.Reverse(); ;
            var columns = new List<object>[serieNames.Count];

            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = new List<object>();
            }

            foreach (DataRow dr in barChart.DataTable.Rows)
            {
                int col = 0;
                foreach (var val in dr.ItemArray)
                {
                    if (col > 0)
                    {
                        // Data column col (1 and up) lands in slot Length-col, so the last data
                        // column fills slot 0. This matches serieNames, which was reversed.
                        columns[columns.Length - col].Add(val);
                    }
                    col++;
                }
            }

            var series = new List<Novacode.Series>();
            int serie = 0;
            foreach (var cols in columns)
            {
                // Each value list is reversed so its order matches the reversed category list.
                cols.Reverse();
                using (new OverrideCurrentCulture())
                {
                    var s = new Novacode.Series(serieNames[serie]);
                    s.Bind(categories, cols);
                    series.Add(s);
                }
                serie++;
            }
            return series;
        }

        /// <summary>
        /// The first column holds the category labels and is skipped. The other captions are
        /// translated through Text.
        /// </summary>
        private List<string> GetColumnHeaders(BarChart barChart)
        {
            var columns = new List<string>();
            bool first = true;
            foreach (DataColumn col in barChart.DataTable.Columns)
            {
                if (first == false)
                {
                    Text c = new Text(col.Caption);
                    columns.Add(c.GetTranslated());
                }
                first = false;
            }
            return columns;
        }

        private List<string> GetRowHeaders(BarChart barChart)
        {
            var rows = new List<string>();
            foreach (DataRow dr in barChart.DataTable.Rows)
            {
                // A null first cell becomes an empty label instead of throwing.
                Text c = new Text((dr.ItemArray[0] ?? "").ToString());
                rows.Add(c.GetTranslated());
            }
            return rows;
        }
    }
}
