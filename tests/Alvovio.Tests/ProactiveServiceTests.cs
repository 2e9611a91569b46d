using System;
using System.Data;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Document;
using Alvovio.Diag.Framework;
using ProductStatus = Alvovio.Diag.Database.ProductStatus;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Xunit;
using Table = Alvovio.Diag.Document.Table;

namespace Alvovio.Tests
{
    /// <summary>
    /// The wizard's proactive scan (ScanOverlayVM.ConfigureScan enables the
    /// ProactiveServices category of the chosen product, then the script engine runs) stores the
    /// endpoint product's review, whose document reads the report and is saved as Word.
    /// </summary>
    [Collection("App.Current")]
    public class ProactiveServiceTests : IDisposable
    {
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "p014_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Later starts in this process register plug-ins of their own, not the installed one.
            SdFactory.Register(new PelnoFenucts());
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        [Fact]
        public void ProactiveScanStoresReviewThatReadsTheReportAndSavesAsWord()
        {
            QuietReport.PingsToClosedPort();

            var startup = new StartupSymHelp(Program.Start(new[] { "/noup" }));
            // The plug-ins of this start alone, as a new process has them.
            SdFactory.Register(new PelnoFenucts());
            startup.Init();
            // The endpoint product's plug-in as its detection finds it installed (the registry holds
            // no install here): the plug-in load then writes its product list's scans.
            var sepc = (ProductWrite)App.Current.ProductPlugins["SCS"];
            sepc.Status = ProductStatus.Installed;
            sepc.Version = "22.16.2.22";
            startup.DoInitialDataCollection();
            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (var category in new[] { ProdScan.CategoryType.PassiveScan, ProdScan.CategoryType.ProductState, ProdScan.CategoryType.ProactiveServices })
                    SdProdScan.EnableProductScans(db, category, new[] { "SCS" });
            }
            ScriptEngine.Current.Run(new ScriptBackgroundWorker());

            ProactiveService service;
            using (Db db = App.Current.Sdb.OpenDb())
                service = Assert.Single(ProactiveService.Lookup(db));
            Assert.Equal("SCS", service.Product);
            Assert.Equal("ProactiveServices_LT", service.UiStrings.NameInUiTab);

            SdPsDoc doc = service.GetDoc();
            Table products = doc.Find<Table>(Display.All).First();
            products.BeforeDisplay();
            Assert.Contains("SCS", products.DataTable.Rows.Cast<DataRow>().Select(r => (string)r["ShortName"]));

            // The protection overview, as the service tab's Word command saves it: no appendix.
            Directory.CreateDirectory(_Dir);
            string file = Path.Combine(_Dir, "Review.docx");
            new Alvovio.Diag.Document.Word.PsWordDoc(doc, Display.WITHOUT_QUESTION, null).Create(file);
            using (var docx = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(file, false))
            {
                string text = docx.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Collectors that ended in an error", text);
                Assert.DoesNotContain("No protection product is installed", text);
                Assert.Contains("SEPC_LT", text);
                Assert.DoesNotContain("Processes", text);
                Assert.Contains("Completed_LT", Assert.Single(docx.MainDocumentPart.ChartParts).ChartSpace.InnerXml);
            }
        }
    }
}
