/*
 * Renders a PsDoc document into a WPF flow document: preface sections are unnumbered, main
 * sections are numbered from 1 and appendices are lettered from A. Each section writes its title
 * paragraph, then its elements through PsFormatter, then its subsections one level deeper with
 * dotted ordinals. Titles of the top two levels get a rule beneath them. Resource dictionaries are
 * merged first so the font style and color references can resolve from them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Alvovio.Diag.Framework;
using PsDoc = Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net3
{
    public class PsFlowDoc : FlowDoc3
    {
        public PsFlowDoc(PsDoc.Document doc)
            : base(new FlowDocument())
        {
            // Construction builds the whole document at once.
            CreateFrom(doc);
        }

        void CreateFrom(PsDoc.Document doc)
        {
            SetResourceDictionary();
            // Uses a dynamic resource reference, so the style comes from the merged dictionaries.
            FlowDocument.SetResourceReference(FrameworkContentElement.StyleProperty, "SdFontStyle");
            FlowDocument.Background = Brushes.White;

            foreach (var section in doc.Preface)
            {
                AddSection(section);
            }
            // The ordinal advances for every section in the list, hidden ones included, so a
            // hidden second section leaves the numbers 1 and 3.
            var ordinal = 1;
            foreach (var section in doc.Sections)
            {
                AddSection(section, ordinal.ToString());
                ++ordinal;
            }
            // The letter advances per appendix, giving "Appendix_LT A", "Appendix_LT B" and so on.
            var letter = 'A';
            foreach (var section in doc.Appendices)
            {
                AddSection(section, "Appendix_LT " + letter);
                ++letter;
            }
        }

        void SetResourceDictionary()
        {
            FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Alvovio;component/Resources/Dictionary.xaml", UriKind.RelativeOrAbsolute),
            });
            FlowDocument.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/Alvovio;component/Resources/NorthStarUi.xaml", UriKind.RelativeOrAbsolute),
            });
        }

        /// <summary>
        /// A section that is not shown in the flow doc is dropped together with its elements and
        /// subsections.
        /// </summary>
        void AddSection(PsDoc.Section section, string ordinal = null, int level = 0)
        {
            if (!section.Display.IsFlowDoc())
                return;
            AddSectionTitle(ordinal, section.Title, level);
            foreach (var element in section.Elements)
            {
                AddElement(element);
            }
            var subordinal = 1;
            foreach (var subsection in section.Subsections)
            {
                // Subsection ordinals build on the parent's, e.g. 2.1 and 2.1.3; a preface section's
                // subsections stay unnumbered like the preface itself.
                AddSection(subsection, ordinal == null ? null : ordinal + "." + subordinal, level + 1);
                ++subordinal;
            }
        }

        /// <summary>
        /// Level 0 titles are 14 point bold on the yellow resource color, with a trailing dot on
        /// the ordinal ("2."). Level 1 titles are 14 point bold. Deeper levels keep the default
        /// size and get a 2-unit bottom margin. A null ordinal writes no number.
        /// </summary>
        void AddSectionTitle(string ordinal, PsDoc.SpanBase title, int level)
        {
            var paragraph = new System.Windows.Documents.Paragraph() { Margin = new Thickness(0, 10, 0, 0), Padding = new Thickness(0, 0, 0, 2) };
            var style = new PsDoc.FontStyle { Bold = true };
            switch (level)
            {
                case 0:
                    style.Size = 14;
                    paragraph.SetResourceReference(TextElement.BackgroundProperty, "ColorAlvovioYellow"); ;
                    if (ordinal != null)
                    {
                        ordinal += ".";
                    }
                    break;
                case 1:
                    paragraph.Margin = new Thickness(0, 10, 0, 0);
                    style.Size = 14;
                    break;
                default:
                    paragraph.Margin = new Thickness(0, 10, 0, 2);
                    break;
            }
            if (ordinal != null)
            {
                // An appendix ordinal holds a text id ("Appendix_LT A."), so it is a RunLt styled
                // like the title.
                foreach (var run in PsFormatter.FormatRuns(new Inline[] { new RunLt(ordinal + " ") }, style))
                {
                    paragraph.Inlines.Add(run);
                }
            }
            foreach (var run in PsFormatter.SpanToRuns(title, style))
            {
                paragraph.Inlines.Add(run);
            }
            FlowDocument.Blocks.Add(paragraph);
            // Titles at level 2 and deeper end here without a rule.
            if (level >= 2)
                return;
            // A 0..1 line with Stretch.Fill spans the available width, giving a half-unit black
            // rule.
            var line = new System.Windows.Documents.BlockUIContainer(new Line()
            {
                X1 = 0,
                Y1 = 0,
                X2 = 1,
                Y2 = 1,
                Stroke = Brushes.Black,
                StrokeThickness = .5,
                Stretch = Stretch.Fill,
                SnapsToDevicePixels = true
            });
            if (level < 1)
            {
                // Only the rule under a level 0 title gets the yellow background.
                line.SetResourceReference(TextElement.BackgroundProperty, "ColorAlvovioYellow");
            }
            FlowDocument.Blocks.Add(line);
        }

        void AddElement(PsDoc.Element e)
        {
            // No parent style is passed, so each element formats from its own style.
            PsFormatter.Format(FlowDocument, e, null);
        }
    }
}
