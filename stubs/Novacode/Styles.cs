// Stand-in for the DocX library (namespace Novacode): the style sheet and list numbering that a new
// document starts with.
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    internal static class StyleSheet
    {
        internal static W.Styles Create()
        {
            var styles = new W.Styles(new W.DocDefaults(
                new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(
                    new W.RunFonts { Ascii = "Calibri", HighAnsi = "Calibri", ComplexScript = "Calibri" },
                    new W.FontSize { Val = "22" }, new W.FontSizeComplexScript { Val = "22" })),
                new W.ParagraphPropertiesDefault(new W.ParagraphPropertiesBaseStyle(
                    new W.SpacingBetweenLines { After = "120" }))));
            styles.Append(new W.Style(new W.StyleName { Val = "Normal" }, new W.PrimaryStyle())
            { Type = W.StyleValues.Paragraph, StyleId = "Normal", Default = true });
            for (int level = 1; level <= 9; level++)
            {
                styles.Append(new W.Style(
                    new W.StyleName { Val = "heading " + level }, new W.BasedOn { Val = "Normal" },
                    new W.NextParagraphStyle { Val = "Normal" }, new W.PrimaryStyle(),
                    new W.StyleParagraphProperties(new W.KeepNext(), new W.SpacingBetweenLines { Before = "240", After = "60" },
                        new W.OutlineLevel { Val = level - 1 }),
                    new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = (level == 1 ? 32 : level == 2 ? 28 : 24).ToString() }))
                { Type = W.StyleValues.Paragraph, StyleId = "Heading" + level });
            }
            styles.Append(new W.Style(new W.StyleName { Val = "TOC Heading" }, new W.BasedOn { Val = "Heading1" },
                new W.NextParagraphStyle { Val = "Normal" }, new W.StyleParagraphProperties(new W.OutlineLevel { Val = 9 }))
            { Type = W.StyleValues.Paragraph, StyleId = "TOCHeading" });
            for (int level = 1; level <= 3; level++)
            {
                styles.Append(new W.Style(new W.StyleName { Val = "toc " + level }, new W.BasedOn { Val = "Normal" },
                    new W.NextParagraphStyle { Val = "Normal" },
                    new W.StyleParagraphProperties(new W.Indentation { Left = ((level - 1) * 220).ToString() }))
                { Type = W.StyleValues.Paragraph, StyleId = "TOC" + level });
            }
            styles.Append(new W.Style(new W.StyleName { Val = "List Paragraph" }, new W.BasedOn { Val = "Normal" },
                new W.StyleParagraphProperties(new W.Indentation { Left = "720" }))
            { Type = W.StyleValues.Paragraph, StyleId = "ListParagraph" });
            styles.Append(new W.Style(new W.StyleName { Val = "Hyperlink" },
                new W.StyleRunProperties(new W.Color { Val = "0000FF" }, new W.Underline { Val = W.UnderlineValues.Single }))
            { Type = W.StyleValues.Character, StyleId = "Hyperlink" });
            return styles;
        }
    }

    /// <summary>
    /// Abstract list 0 numbers the continued (heading) lists, 1 is bullets, 2 numbers the other
    /// lists; each list is a num of one of them.
    /// </summary>
    internal static class NumberingSheet
    {
        internal const int Continued = 0, Bullets = 1, Numbers = 2;

        internal static W.Numbering Create()
        {
            return new W.Numbering(Abstract(Continued, false), Abstract(Bullets, true), Abstract(Numbers, false));
        }

        private static W.AbstractNum Abstract(int id, bool bullet)
        {
            var abs = new W.AbstractNum(new W.MultiLevelType { Val = W.MultiLevelValues.HybridMultilevel }) { AbstractNumberId = id };
            for (int i = 0; i < 9; i++)
            {
                var text = bullet ? "\u2022" : string.Join(".", Enumerable.Range(1, i + 1).Select(n => "%" + n)) + ".";
                abs.Append(new W.Level(
                    new W.StartNumberingValue { Val = 1 },
                    new W.NumberingFormat { Val = bullet ? W.NumberFormatValues.Bullet : W.NumberFormatValues.Decimal },
                    new W.LevelText { Val = text },
                    new W.LevelJustification { Val = W.LevelJustificationValues.Left },
                    new W.PreviousParagraphProperties(new W.Indentation { Left = (360 * (i + 1)).ToString(), Hanging = "360" }))
                { LevelIndex = i });
            }
            return abs;
        }

        /// <summary>Adds a list instance; a list that is not continued restarts at startNumber or 1.</summary>
        internal static int NewNum(W.Numbering numbering, int abstractId, int? startNumber)
        {
            int numId = numbering.Elements<W.NumberingInstance>().Count() + 1;
            var num = new W.NumberingInstance(new W.AbstractNumId { Val = abstractId }) { NumberID = numId };
            if (abstractId != Continued)
                num.Append(new W.LevelOverride(new W.StartOverrideNumberingValue { Val = startNumber ?? 1 }) { LevelIndex = 0 });
            numbering.Append(num);
            return numId;
        }
    }
}
