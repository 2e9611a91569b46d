/*
 * Builds a 3D pie chart from a data source whose first column holds labels and whose second holds
 * integer values, then inserts it after an empty keep-with-next paragraph. When the first column's
 * text ends in _LTHD, labels are translated through a language database opened for English. Rows
 * with fewer than two cells are skipped, and the chart is only inserted when at least one row was
 * kept. Any exception is reported and the method returns normally.
 */
using System;
using System.Collections.Generic;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Help;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4
{
    class PsDocxPieChartFormatter : PsDocxFormatter<Alvovio.Diag.Framework.PsDoc.PieChart>
    {
        protected override void DoFormat(DocX doc, Alvovio.Diag.Framework.PsDoc.PieChart source, Display context, FontStyle parent_style)
        {
            try
            {
                if (source != null && source.DataSource != null)
                {
                    List<String> categories = new List<string>();
                    List<long> values = new List<long>();

                    //find out what the datasource starting column is called. If it ends in _LTHD then
                    //we'll assume we need to translate the labels between (and always in) English.
                    string firstColumnName = "";
                    // Only the first column's Text is read; with no columns the name stays empty
                    // and no translation happens.
                    foreach (DataSourceColumn dsc in source.DataSource.Columns)
                    {
                        firstColumnName = dsc.Text;
                        break;
                    }

                    bool performTranslation = firstColumnName.EndsWith("_LTHD");

                    // One English lookup connection serves all rows and is disposed once they are
                    // read, whether or not translation is needed.
                    using (DbLang dbLang = App.Current.OpenDbLang(TranslationContext.EnUs))
                    {
                        foreach (IEnumerable<object> rows in source.DataSource.Rows)
                        {
                            // Copying the cells into a list allows indexed access and a count
                            // check.
                            List<object> row = new List<object>(rows);

                            //first column is the label, second column is the data
                            if (row.Count >= 2)
                            {
                                string label = (row[0] ?? "").ToString();

                                if (performTranslation)
                                {
                                    //it won't attept a translate if it doesn't look like a translatable string
                                    label = label.Translate(dbLang);
                                }

                                long value = 0;
                                // TryParse leaves 0 on failure, so a null cell, text such as abc
                                // or a decimal like 12.5 all chart as 0.
                                Int64.TryParse((row[1] ?? "0").ToString(), out value);

                                categories.Add(label);
                                values.Add(value);
                            }
                        }
                    }

                    if (categories.Count > 0)
                    {
                        Novacode.PieChart pieChart = new Novacode.PieChart();

                        String title = "";
                        if (source.Title != null)
                        {
                            title = source.Title.TranslatedText;
                        }

                        // The series takes the graph title, which stays empty when the source has
                        // no title.
                        Novacode.Series series = new Novacode.Series(title);
                        series.Bind(categories, values);
                        pieChart.AddSeries(series);

                        pieChart.View3D = true;
                        pieChart.AddLegend(ChartLegendPosition.Right, false);

                        doc.InsertParagraph().KeepWithNext(true);

                        using (new OverrideCurrentCulture())
                        {
                            doc.InsertChart(pieChart);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.MessageBoxStackTrace, "PsDocxPieChartFormatter.DoFormat");
            }
        }
    }
}
