// Stand-in for the DocX library (namespace Novacode): bar and pie charts written as DrawingML chart
// parts, with their data held in the chart itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Novacode
{
    public enum ChartLegendPosition { Top, Bottom, Left, Right, TopRight }

    public enum BarGrouping { Clustered, PercentStacked, Stacked, Standard }

    public enum BarDirection { Column, Bar }

    public class ChartLegend
    {
        public ChartLegendPosition Position { get; set; }
        /// <summary>
        /// Overlay is internal in this stub, so callers can set it only through AddLegend and
        /// cannot read it back; in DocX, ChartLegend exposes Overlay as a public property next to
        /// Position.
        /// </summary>
        internal bool Overlay;
    }

    /// <summary>A named series: one value per category.</summary>
    public class Series
    {
        internal readonly string Name;
        internal List<string> Categories = new List<string>();
        internal List<string> Values = new List<string>();

        public Series(string name) { Name = name; }

        /// <summary>Takes the categories and their values, written with the invariant culture.</summary>
        public void Bind(ICollection categories, ICollection values)
        {
            Categories = categories.Cast<object>().Select(c => Convert.ToString(c, CultureInfo.InvariantCulture)).ToList();
            Values = values.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).ToList();
        }
    }

    public abstract class Chart
    {
        internal static readonly XNamespace C = Ns.C, A = Ns.A;
        protected readonly List<Series> SeriesList = new List<Series>();
        private string _Title;

        public bool View3D { get; set; }
        public ChartLegend Legend { get; private set; }

        /// <summary>
        /// This stub accepts any number of series for every chart type; DocX checks the count
        /// against the chart's maximum and throws InvalidOperationException when a series is added
        /// past it, which for a pie chart is after the first.
        /// </summary>
        public void AddSeries(Series series) { SeriesList.Add(series); }

        public void AddLegend(ChartLegendPosition position, bool overlay)
        {
            Legend = new ChartLegend { Position = position, Overlay = overlay };
        }

        public void SetTitle(string title) { _Title = title; }

        /// <summary>The plot element (barChart, pie3DChart ...) with its series, then any axes.</summary>
        protected abstract IEnumerable<XElement> Plot();

        protected static XElement Val(string name, object value)
        {
            return new XElement(C + name, new XAttribute("val", value));
        }

        protected XElement SeriesXml(Series s, int index)
        {
            return new XElement(C + "ser", Val("idx", index), Val("order", index),
                new XElement(C + "tx", new XElement(C + "v", s.Name ?? "")),
                BarSeriesExtra(),
                new XElement(C + "cat", new XElement(C + "strLit", Val("ptCount", s.Categories.Count),
                    s.Categories.Select((c, i) => new XElement(C + "pt", new XAttribute("idx", i), new XElement(C + "v", c ?? ""))))),
                new XElement(C + "val", new XElement(C + "numLit", new XElement(C + "formatCode", "General"), Val("ptCount", s.Values.Count),
                    s.Values.Select((v, i) => new { v, i }).Where(p => !string.IsNullOrEmpty(p.v))
                        .Select(p => new XElement(C + "pt", new XAttribute("idx", p.i), new XElement(C + "v", p.v))))));
        }

        protected virtual XElement BarSeriesExtra() { return null; }

        internal string ToXml()
        {
            var chart = new XElement(C + "chart");
            if (!string.IsNullOrEmpty(_Title))
                chart.Add(new XElement(C + "title",
                    new XElement(C + "tx", new XElement(C + "rich", new XElement(A + "bodyPr"),
                        new XElement(A + "p", new XElement(A + "r", new XElement(A + "t", _Title))))),
                    Val("overlay", 0)));
            chart.Add(Val("autoTitleDeleted", string.IsNullOrEmpty(_Title) ? 1 : 0));
            if (View3D)
                chart.Add(new XElement(C + "view3D", Val("rotX", 30), Val("rotY", 0), Val("rAngAx", 0)));
            chart.Add(new XElement(C + "plotArea", new XElement(C + "layout"), Plot()));
            if (Legend != null)
            {
                var pos = Legend.Position == ChartLegendPosition.Top ? "t" : Legend.Position == ChartLegendPosition.Bottom ? "b"
                        : Legend.Position == ChartLegendPosition.Left ? "l" : Legend.Position == ChartLegendPosition.TopRight ? "tr" : "r";
                chart.Add(new XElement(C + "legend", Val("legendPos", pos), Val("overlay", Legend.Overlay ? 1 : 0)));
            }
            chart.Add(Val("plotVisOnly", 1));
            var space = new XElement(C + "chartSpace",
                new XAttribute(XNamespace.Xmlns + "c", Ns.C), new XAttribute(XNamespace.Xmlns + "a", Ns.A),
                new XAttribute(XNamespace.Xmlns + "r", Ns.R), Val("roundedCorners", 0), chart);
            return new XDeclaration("1.0", "utf-8", "yes") + Environment.NewLine + space.ToString(SaveOptions.DisableFormatting);
        }
    }

    public class BarChart : Chart
    {
        public BarChart()
        {
            BarDirection = BarDirection.Column;
            BarGrouping = BarGrouping.Clustered;
        }

        public BarDirection BarDirection { get; set; }
        public BarGrouping BarGrouping { get; set; }

        protected override XElement BarSeriesExtra() { return Val("invertIfNegative", 0); }

        protected override IEnumerable<XElement> Plot()
        {
            var grouping = BarGrouping == BarGrouping.PercentStacked ? "percentStacked" : BarGrouping.ToString().ToLowerInvariant();
            var bar = new XElement(C + (View3D ? "bar3DChart" : "barChart"),
                Val("barDir", BarDirection == BarDirection.Bar ? "bar" : "col"), Val("grouping", grouping), Val("varyColors", 0),
                SeriesList.Select(SeriesXml), Val("gapWidth", 150));
            if (!View3D && (BarGrouping == BarGrouping.Stacked || BarGrouping == BarGrouping.PercentStacked))
                bar.Add(Val("overlap", 100));
            bar.Add(Val("axId", 1), Val("axId", 2));
            yield return bar;
            var catPos = BarDirection == BarDirection.Bar ? "l" : "b";
            var valPos = BarDirection == BarDirection.Bar ? "b" : "l";
            yield return new XElement(C + "catAx", Val("axId", 1), new XElement(C + "scaling", Val("orientation", "minMax")),
                Val("delete", 0), Val("axPos", catPos), Val("majorTickMark", "out"), Val("minorTickMark", "none"),
                Val("tickLblPos", "nextTo"), Val("crossAx", 2), Val("crosses", "autoZero"), Val("auto", 1),
                Val("lblAlgn", "ctr"), Val("lblOffset", 100));
            yield return new XElement(C + "valAx", Val("axId", 2), new XElement(C + "scaling", Val("orientation", "minMax")),
                Val("delete", 0), Val("axPos", valPos), new XElement(C + "majorGridlines"),
                new XElement(C + "numFmt", new XAttribute("formatCode", "General"), new XAttribute("sourceLinked", 1)),
                Val("majorTickMark", "out"), Val("minorTickMark", "none"), Val("tickLblPos", "nextTo"),
                Val("crossAx", 1), Val("crosses", "autoZero"), Val("crossBetween", "between"));
        }
    }

    public class PieChart : Chart
    {
        protected override IEnumerable<XElement> Plot()
        {
            var pie = new XElement(C + (View3D ? "pie3DChart" : "pieChart"), Val("varyColors", 1), SeriesList.Select(SeriesXml));
            if (!View3D)
                pie.Add(Val("firstSliceAng", 0));
            yield return pie;
        }
    }
}
