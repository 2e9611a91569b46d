using System.Collections.Generic;
using System.IO;
using System.Linq;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4
{
    using Paragraph = Novacode.Paragraph;

    /// <summary>
    /// The program's Word exporter (AppUi3.PsWordDoc). A PsDoc document is written section by
    /// section through the PsDocx formatters: the preface unnumbered, then the sections numbered
    /// 1, 1.1 ..., then the appendices A, A.1 ... A proactive service's own document goes through
    /// PsWordDoc.
    /// </summary>
    public class PsDocx : IPsWordDoc
    {
        /// <summary>
        /// Writes the service's document in its detail view beside the open report, as the
        /// report's name with the .docx extension.
        /// </summary>
        public void Create(ProactiveService proactiveService)
        {
            var file = Path.ChangeExtension(Alvovio.Help.Globals.UserSdb.Current.Sdb.FileNameOriginal, ".docx");
            new Document.Word.PsWordDoc(proactiveService.GetDoc(), Alvovio.Diag.Document.Display.Detail, null).Create(file);
        }

        public void Create(Framework.PsDoc.Document document, string filename, Display context = Display.ProtectionOverview)
        {
            SetOrdinals(document.Preface, null, false);
            SetOrdinals(document.Sections, "", false);
            SetOrdinals(document.Appendices, "", true);
            LinkSections(document);

            // The company name asked for before saving (AskForCompanyName) heads the document.
            string company = document.Company == null ? Net3.CompanyNameUI.ReadCompanyName() : null;
            if (!string.IsNullOrEmpty(company))
                document.Company = new Span(company, Translate.No);

            DocX doc = DocX.Create(filename, DocumentTypes.Document);
            if (document.Title != null)
                doc.InsertParagraph(document.Title.TranslatedText, false, new Formatting() { Size = 20, Bold = true }).Alignment = Alignment.center;
            if (document.Company != null)
                doc.InsertParagraph(document.Company.TranslatedText, false, new Formatting() { Size = 14 }).Alignment = Alignment.center;
            if (document.Sections.Concat(document.Appendices).Any(s => !s.SuppressTOC && s.Display.IsWordDoc(context)))
            {
                doc.Paragraphs[doc.Paragraphs.Count - 1].InsertPageBreakAfterSelf();
                doc.InsertTableOfContents("TableOfContents_LT".Translate(), TableOfContentsSwitches.H | TableOfContentsSwitches.U | TableOfContentsSwitches.Z);
            }
            foreach (var section in document.Preface.Concat(document.Sections).Concat(document.Appendices))
                AddSection(doc, section, 0, context);
            doc.Save();
        }

        /// <summary>
        /// Numbers the sections under prefix ("1.2" gives "1.2.1" ...); a null prefix leaves them
        /// unnumbered. Appendices are lettered at the top level.
        /// </summary>
        private static void SetOrdinals(List<Section> sections, string prefix, bool isAppendix)
        {
            int n = 0;
            foreach (var section in sections)
            {
                string ordinal = null;
                if (prefix != null)
                {
                    ++n;
                    var own = isAppendix && prefix.Length == 0 ? ((char)('A' + n - 1)).ToString() : n.ToString();
                    ordinal = prefix.Length == 0 ? own : prefix + "." + own;
                }
                section.SetOrdinal(ordinal, isAppendix);
                SetOrdinals(section.Subsections, ordinal, isAppendix);
            }
        }

        /// <summary>Points each section link at the section whose Id it names.</summary>
        private static void LinkSections(Framework.PsDoc.Document document)
        {
            var sections = new List<Section>();
            Collect(document.Preface.Concat(document.Sections).Concat(document.Appendices), sections);
            for (int i = 0; i < sections.Count; i++)
                sections[i].DocumentOrder = i;
            var byId = sections.Where(s => s.Id != null).GroupBy(s => s.Id).ToDictionary(g => g.Key, g => g.First());
            foreach (var link in sections.SelectMany(s => s.Elements).Where(e => e != null)
                                         .SelectMany(e => e.FindSelfAndDescendants<SectionLink>(d => true)))
            {
                Section target;
                if (link.SectionId != null && byId.TryGetValue(link.SectionId, out target))
                    link.SetTargetSection(target);
            }
        }

        private static void Collect(IEnumerable<Section> sections, List<Section> all)
        {
            foreach (var section in sections)
            {
                all.Add(section);
                Collect(section.Subsections, all);
            }
        }

        /// <summary>
        /// Writes the numbered title as a heading of the section's level (kept out of the table of
        /// contents when SuppressTOC), bookmarked for section links, then the elements and the
        /// subsections. Top-level sections start a new page unless SuppressPageBreak.
        /// </summary>
        private static void AddSection(DocX doc, Section section, int level, Display context)
        {
            if (!section.Display.IsWordDoc(context))
                return;
            var ordinal = section.GetOrdinal();
            var title = section.Title == null ? "" : section.Title.TranslatedText;
            Paragraph heading = doc.InsertParagraph(string.IsNullOrEmpty(ordinal) ? title : ordinal + "  " + title);
            if (section.SuppressTOC)
                heading.Bold().FontSize(level == 0 ? 16 : 13);
            else
                heading.Heading((HeadingType)System.Math.Min(level, 8));
            if (!string.IsNullOrEmpty(ordinal))
                heading.AppendBookmark(section.BookmarkId);
            if ((level == 0 && !section.SuppressPageBreak) || section.InsertPageBreakBeforeSelf)
                heading.InsertPageBreakBeforeSelf();
            foreach (var element in section.Elements.Where(e => e != null))
                PsDocxFormatter.Format(doc, element, context, new FontStyle());
            foreach (var subsection in section.Subsections)
                AddSection(doc, subsection, level + 1, context);
        }
    }
}
