/*
 * Sends document elements to the Word formatter registered for their runtime type. BeforeItems,
 * SetBookmark and AddToDocx each look up a formatter and do nothing when none is found; in that
 * case BeforeItems returns the settings unchanged. AddToDocx applies the current style stack to
 * the element before the formatter runs. The lookup walks up the base-type chain, so a subclass of
 * a registered type uses that type's formatter.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Document.Word
{
    internal static class ElementExtension
    {
        internal static WordDocSettings BeforeItems(this Element element, WordDocSettings wordDocSettings)
        {
            var formatter = GetFormatter(element.GetType());
            if (formatter == null) { return wordDocSettings; }
            return formatter.BeforeItems(element, wordDocSettings);
        }

        internal static void SetBookmark(this Element element, WordDocSettings wordDocSettings)
        {
            var formatter = GetFormatter(element.GetType());
            if (formatter == null) { return; }
            formatter.SetBookmark(element, wordDocSettings);
        }

        internal static void AddToDocx(this Element element, WordDocSettings wordDocSettings)
        {
            var formatter = GetFormatter(element.GetType());
            if (formatter == null) { return; }
            // The style is set before formatting so the formatter sees the styles currently on the
            // stack.
            element.SetStyle(wordDocSettings.Styles);
            formatter.AddToDocx(element, wordDocSettings);
        }

        /// <summary>
        /// One formatter instance per type, shared by every element of that type. Load and
        /// LoadResource map to NoFormatter, so they produce no output.
        /// </summary>
        private static readonly Dictionary<Type, IFormatter> _TypeMappings =
                new Dictionary<Type, IFormatter>()
                {
                    { typeof(BarChart), new BarChartFormatter() },
                    { typeof(Finding), new FindingFormatter() },
                    { typeof(Load), new NoFormatter() },
                    { typeof(LoadResource), new NoFormatter() },
                    { typeof(Paragraph), new ParagraphFormatter() },
                    { typeof(PieChart), new PieChartFormatter() },
                    { typeof(Summary), new SummaryFormatter() },
                    { typeof(SummaryOks), new SummaryOksFormatter() },
                    { typeof(Table), new TableFormatter() },
                    { typeof(TableOfContent), new TableOfContentFormatter() },
                    { typeof(Text), new TextFormatter() },
                    { typeof(TextList), new TextListFormatter() },
                    { typeof(Url), new UrlFormatter() },
                    { typeof(Linefeed), new LinefeedFormatter()},
                };
       
        private static IFormatter GetFormatter(Type t)
        {
            // Example: an unlisted subclass of Table resolves to TableFormatter. The walk stops at
            // object, so a type with no registered ancestor yields null.
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                IFormatter value;
                if (_TypeMappings.TryGetValue(t, out value))
                {
                    return value;
                }
            }
            return null;
        }
    }
}
