/*
 * Checks that exporting a proactive-service document to Word gives a .docx with the expected text,
 * the adjusted heading style, and an early stop on cancellation. Each test builds the same small
 * document through Review, writes it with PsWordDoc.Create into this instance's temp folder, then
 * reads package parts back through Part and inspects WordprocessingML elements. The constructor
 * starts the program quietly and sets the Diag database factory before any export; Dispose removes
 * the folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Document;
using Alvovio.Diag.Document.Word;
using Alvovio.Help;
using Alvovio.Help.Globals;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// A proactive-service document exported to Word (PsWordDoc) is a .docx whose
    /// document.xml holds its text.
    /// </summary>
    [Collection("App.Current")]
    public class WordDocTests : IDisposable
    {
        /// <summary>
        /// WordprocessingML main namespace, where paragraphs are w:p and text runs w:t.
        /// </summary>
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        readonly string _Dir;

        public WordDocTests()
        {
            Program.Start(new[] { "/quite" });
            Alvovio.Diag.Framework.Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
            // xUnit makes a new instance per test, so each test writes into its own folder.
            _Dir = Path.Combine(Path.GetTempPath(), "p021_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so a locked file cannot fail a test.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        /// <summary>
        /// One numbered chapter holding a paragraph and a one-row, two-column table; Product and
        /// Company are set so they appear in the exported text.
        /// </summary>
        static SdPsDoc Review()
        {
            var dt = new DataTable();
            dt.Columns.Add("Setting", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dt.Rows.Add("Auto-Protect", "Enabled");
            var chapter = new TableOfContent("Protection settings") { Type = TableOfContent.TypeOf.Numbered };
            chapter.Items.Add(new Paragraph("Definitions are current."));
            chapter.Items.Add(new Table(dt));
            var doc = new SdPsDoc(Display.Detail) { Product = "Endpoint Protection", Company = "Contoso" };
            doc.Items.Add(chapter);
            return doc;
        }

        /// <summary>
        /// A null uri selects the main document part; any non-null value selects the style
        /// definitions part, whatever the string says.
        /// </summary>
        static XDocument Part(string file, string uri)
        {
            using (var docx = WordprocessingDocument.Open(file, false))
            {
                var part = uri == null ? (OpenXmlPart)docx.MainDocumentPart : docx.MainDocumentPart.StyleDefinitionsPart;
                using (var stream = part.GetStream())
                    return XDocument.Load(stream);
            }
        }

        [Fact]
        public void Create_WritesDocxHoldingTheDocumentText()
        {
            var file = Path.Combine(_Dir, "Review.docx");
            new PsWordDoc(Review(), Display.Detail, null).Create(file);

            // All w:t values are joined because Word may split one phrase across several runs.
            var text = string.Concat(Part(file, null).Descendants(W + "t").Select(t => t.Value));
            Assert.Contains("Endpoint Protection", text);
            Assert.Contains("Contoso", text);
            Assert.Contains("Protection settings", text);
            Assert.Contains("Definitions are current.", text);
            Assert.Contains("Auto-Protect", text);
            Assert.Contains("Enabled", text);
        }

        [Fact]
        public void Create_NumberedChapterIsAHeading_WithTheAdjustedStyle()
        {
            var file = Path.Combine(_Dir, "Review.docx");
            new PsWordDoc(Review(), Display.Detail, null).Create(file);

            var heading = Part(file, null).Descendants(W + "p")
                .First(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value)).Contains("Protection settings"));
            Assert.Equal("Heading1", heading.Descendants(W + "pStyle").Select(s => (string)s.Attribute(W + "val")).Single());
            var style = Part(file, "styles").Root.Elements(W + "style").Single(s => (string)s.Attribute(W + "styleId") == "Heading1");
            // Font sizes are in half-points, so "32" means 16pt.
            Assert.Equal("32", (string)style.Element(W + "rPr").Element(W + "sz").Attribute(W + "val"));
        }

        [Fact]
        public void Create_Cancelled_StopsBeforeTheContent()
        {
            var file = Path.Combine(_Dir, "Review.docx");
            var worker = new System.ComponentModel.BackgroundWorker { WorkerSupportsCancellation = true };
            // Cancellation is requested before Create, so it is already pending when export
            // starts; the file is still written and must open, but it lacks the chapter title.
            worker.CancelAsync();
            new PsWordDoc(Review(), Display.Detail, worker).Create(file);

            var text = string.Concat(Part(file, null).Descendants(W + "t").Select(t => t.Value));
            Assert.DoesNotContain("Protection settings", text);
        }
    }
}
