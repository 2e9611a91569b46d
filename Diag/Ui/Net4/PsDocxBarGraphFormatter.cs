/*
 * Turns a BarGraph's tabular data source into a bar chart inserted into the Word document.
 * CreateSeries reads the first cell of each row as a category and each remaining column as one
 * series named by its header, transposing the rows into per-column value lists. With no headers or
 * no rows it returns null and nothing is inserted, while an empty series list gets a single
 * all-zero placeholder series labeled with translated no-data text. Any exception is reported and
 * the chart is skipped.
 */
using System;
using System.Collections.Generic;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4
{
    class PsDocxBarGraphFormatter : PsDocxFormatter<BarGraph>
    {
        #region PsDocxFormatter<BarGraph> Members

        protected override void DoFormat(DocX doc, BarGraph source, Display context, FontStyle parent_style)
        {
            try
            {
                if (source != null && source.DataSource != null)
                {
                    List<String> categories;
                    List<Novacode.Series> seriesList = CreateSeries(source, out categories);

                    if (seriesList != null)
                    {
                        bool noData = false;

                        // The placeholder keeps the chart drawable: one zero per category, each
                        // category label replaced by the no-data text, and noData later suppresses
                        // the legend.
                        if (seriesList.Count == 0)
                        {
                            List<object> values = new List<object>();
                            foreach (String category in categories)
                            {
                                values.Add(0);
                            }
                            
                            String noDataMsg = "NoDataFound_LT".Translate();

                            using (new OverrideCurrentCulture())
                            {
                                Novacode.Series s = new Novacode.Series(noDataMsg);
                                s.Bind(categories.ConvertAll(c => { return noDataMsg; }), values);
                                seriesList.Add(s);
                            }

                            noData = true;
                        }
                        
                        BarChart barChart = new BarChart();

                        String title = "";
                        if (source.Title != null)
                        {
                            title = source.Title.TranslatedText;
                        }

                        using (new OverrideCurrentCulture())
                        {
                            // Add the series to the chart
                            foreach (Novacode.Series s in seriesList)
                            {
                                barChart.AddSeries(s);
                            }
                        }
                        
                        
                        barChart.View3D = false;
                        if (!noData)
                        {
                            barChart.AddLegend(ChartLegendPosition.Right, false);
                        }
                        barChart.BarGrouping = BarGrouping.Standard;

                        // Horizontal graphs switch to horizontal bars and move the legend to the
                        // bottom; otherwise BarDirection is left unset.
                        if (source.GraphOrientation == BarGraph.Orientation.Horizontal)
                        {
                            barChart.BarDirection = BarDirection.Bar;
                            barChart.Legend.Position = ChartLegendPosition.Bottom;
                        }

                        // The empty paragraph before the chart is marked keep-with-next, so Word
                        // places it on the same page as the content that follows.
                        doc.InsertParagraph().KeepWithNext(true);
                        if (!String.IsNullOrEmpty(title))
                        {
                            barChart.SetTitle(title);
                        }

                        using (new OverrideCurrentCulture())
                        {
                            doc.InsertChart(barChart);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The method name tags the report; the exception is swallowed, so the method
                // returns normally without inserting a chart.
                ex.ReportTo(ReportException.To.MessageBoxStackTrace, "PsDocxBarGraphFormatter.DoFormat");
            }
        }

        /// <summary>
        /// Only the row-major layout is used here: rows become categories and value columns become
        /// series.
        /// </summary>
        private List<Series> CreateSeries(BarGraph source, out List<String> categories)
        {
            return CreateRowMajorSeries(source, out categories);
        }

        private List<Series> CreateColumnMajorSeries(BarGraph source, out List<String> categories)
        {
            categories = GetColumnHeaders(source);

            if (categories.Count <= 0)
                return null;


            List<Series> seriesList = new List<Series>();

            foreach (IEnumerable<Object> rows in source.DataSource.Rows)
            {

                bool isFirstRow = true;

                String seriesName = "";
                List<Object> valueList = new List<object>();

                foreach (Object o in rows)
                {

                    if (isFirstRow)
                    {
                        seriesName = o.ToString(); 
                        isFirstRow = false;
                        continue;
                    }

                    valueList.Add(o);
                }
                using (new OverrideCurrentCulture())
                {
                    Series s = new Series(seriesName);
                    s.Bind(categories, valueList);
                    seriesList.Add(s);
                }
            }

            return seriesList;
        }

        /// <summary>
        /// Skips the first column, which holds the row labels, and returns the translated headers
        /// of the rest; e.g. columns Name, Jan, Feb give Jan, Feb.
        /// </summary>
        private List<String> GetColumnHeaders(BarGraph source)
        {
            List<String> categories = new List<string>();

            bool isFirstCell = true;
            foreach (DataSourceColumn dsc in source.DataSource.Columns)
            {
                if (!isFirstCell)
                {
                    categories.Add(dsc.TranslatedText);
                }

                isFirstCell = false;
            }

            return categories;
        }

        /// <summary>
        /// Takes the first cell of each row as its label, with a null cell or an empty row giving
        /// an empty string, so the list has one entry per row.
        /// </summary>
        private List<String> GetRowHeaders(BarGraph source)
        {
            List<String> rowHeaders= new List<string>();


            //assume all rows have the sam count as the headers
            foreach (IEnumerable<Object> rows in source.DataSource.Rows)
            {
                String rowHeader = "";
                foreach (Object o in rows)
                {
                    rowHeader = (o ?? "").ToString();
                    break;
                }

                rowHeaders.Add(rowHeader);
            }

            return rowHeaders;
        }

        /// <summary>
        /// Categories and series both come out reversed while values stay aligned. Example: columns
        /// Label, A, B with rows (r1, 1, 2) and (r2, 3, 4) give categories r2, r1 and headers B, A;
        /// cell i of each row lands in columns[2 - i], so columns[0] collects B's 2, 4 and
        /// columns[1] collects A's 1, 3; after each list is reversed, series B binds r2, r1 to 4, 2
        /// and series A binds them to 3, 1.
        /// </summary>
        private List<Series> CreateRowMajorSeries(BarGraph source, out List<String> categories)
        {
            // Assigned before the early returns because an out parameter must be set on every
            // path.
            categories = new List<string>();

            List<String> colHeaders = GetColumnHeaders(source);
            if (colHeaders.Count <= 0)
                return null;

            categories = GetRowHeaders(source);
            if (categories.Count <= 0)
                return null;

            categories.Reverse();
            colHeaders.Reverse();

            //Put the data into columns
            List<Object>[] columns = new List<object>[colHeaders.Count];

            // Each slot gets its own list, since the new array starts out holding nulls.
            for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
            {
                columns[columnIndex] = new List<object>();
            }

            foreach (IEnumerable<Object> rows in source.DataSource.Rows)
            {
                int i = 0;
                foreach (Object o in rows)
                {
                    // Cell 0 is the row label and already sits in categories, so only cells from
                    // index 1 on are values.
                    if (i > 0)
                    {
                        //assume that the number of columns and headers are the same

                        //need to reverse the order because Novacode expects the items in
                        //a linear order. Our table rows are ordered from top to bottom. 
                        //The first categories are on the bottom end of the list.
                        columns[columns.Length - i].Add(o);
                    }

                    i++;
                }
            }

            List<Series> seriesList = new List<Series>();
            int seriesIndex = 0;
            foreach (List<object> values in columns)
            {
                values.Reverse();
                
                using (new OverrideCurrentCulture())
                {
                    Novacode.Series series = new Novacode.Series(colHeaders[seriesIndex]);

                    series.Bind(categories, values);
                    seriesList.Add(series);
                }

                seriesIndex++;
            }


            return seriesList;
            
        }

        #endregion
    }
}
