/*
 * Turns a PieChart element's DataTable into a 3D Word pie chart with a right-hand legend. The
 * first column of each row is a translated category and the second is its count, all in one series
 * named by the translated title. An empty keep-with-next paragraph goes before the chart, and the
 * chart is inserted inside OverrideCurrentCulture.
 */
using System.Collections.Generic;
using Novacode;
using Alvovio.Diag.Ui.Net4;

namespace Alvovio.Diag.Document.Word
{
    internal class PieChartFormatter : Formatter<PieChart> 
    {
        protected override void OnAdd(PieChart element, WordDocSettings wordDocSettings)
        {
            if (element.DataTable == null || element.DataTable.Rows.Count == 0) { return; }
            List<string> categories;
            List<long> values;
            var p = new Novacode.PieChart();

            CategoriesAndValues(element, out categories, out values);
            var s = new Series(element.Title.GetTranslated());
            s.Bind(categories, values);

            p.AddSeries(s);
            p.View3D = true;
            p.AddLegend(ChartLegendPosition.Right, false);
            wordDocSettings.DocX.InsertParagraph().KeepWithNext(true);
            using (new OverrideCurrentCulture())
            {
                wordDocSettings.DocX.InsertChart(p);
            }
        }

        private void CategoriesAndValues(PieChart pieChart, out List<string> categories, out List<long> values)
        {
            categories = new List<string>();
            values = new List<long>();
            foreach (var row in pieChart.DataTable.Rows)
            {
                categories.Add(new Text(((System.Data.DataRow)row).ItemArray[0].ToString()).GetTranslated());
                long val;
                // A null cell is read as "0". Text that is not a whole number also gives 0,
                // because TryParse outputs 0 on failure. Example: "12" gives 12, and "3.5" gives
                // 0.
                long.TryParse((((System.Data.DataRow)row).ItemArray[1] ?? "0").ToString(), out val);
                values.Add(val);
            }
        }
    }
}
