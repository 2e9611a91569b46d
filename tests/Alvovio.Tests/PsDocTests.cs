/*
 * Tests that a PsReport2 subclass loads its document from a manifest resource in an assembly built
 * at test time. The report stores that document with a ProactiveService row in the report
 * database. The document read back then fills its tables, chart and finding from SdKeyValue rows
 * the test writes. RunReview chains the steps: NewReport writes the rows, ResourceAssembly saves
 * the DLL holding Xaml, Review runs, and the one stored service is returned. Each instance has its
 * own temporary folder, and Dispose deletes it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Alvovio.Diag;
using Alvovio.Diag.Document;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;
using Table = Alvovio.Diag.Document.Table;

namespace Alvovio.Tests
{
    /// <summary>
    /// A proactive-service report (PsReport2) loads its document (SdPsDoc) from an
    /// assembly resource, stores it in the report database, and the service's document read back
    /// holds text, tables from data sources, a chart, a finding and the table of contents.
    /// </summary>
    [Collection("App.Current")]
    public class PsDocTests : IDisposable
    {
        /// <summary>
        /// The same name is used for the manifest resource and for SdPsDocFile, so the report finds
        /// the document.
        /// </summary>
        const string Resource = "Part028.Review.xaml";
        /// <summary>
        /// Two sections. The numbered one holds text, a SQL table, a chart and a finding whose
        /// query keeps Date rows below a bound. That bound is written as &amp;lt; because this is
        /// XAML. The appendix holds a table whose row is written inline.
        /// </summary>
        const string Xaml =
            "<SdPsDoc xmlns=\"clr-namespace:Alvovio.Diag.Document;assembly=Alvovio\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Product=\"Endpoint Protection\">" +
            "<TableOfContent Type=\"Numbered\" Title=\"Definitions\">" +
            "<Paragraph><Text>Definitions of the products found.</Text></Paragraph>" +
            "<Table><DataSourceSql>SELECT Product, Value FROM SdKeyValueTbl WHERE Key = 'Date' ORDER BY Product</DataSourceSql></Table>" +
            "<BarChart Title=\"Revisions\"><DataSourceSql>SELECT Product, Value FROM SdKeyValueTbl WHERE Key = 'Rev'</DataSourceSql></BarChart>" +
            "<Finding Title=\"Definitions\" Status=\"Information\"><TestSdb StatusIfRows=\"High\" TitleIfRows=\"Old definitions\">" +
            "SELECT Product, Value FROM SdKeyValueTbl WHERE Key = 'Date' AND Value &lt; '2025-01-01'</TestSdb></Finding>" +
            "</TableOfContent>" +
            "<TableOfContent Type=\"Appendix\" Title=\"Settings\"><Table><DataSourceXaml>" +
            "<DataSourceXaml.Columns><Column Name=\"Setting\" TypeName=\"System.String\" /><Column Name=\"Value\" TypeName=\"System.String\" /></DataSourceXaml.Columns>" +
            "<Row><x:String>Auto-Protect</x:String><x:String>Enabled</x:String></Row>" +
            "</DataSourceXaml></Table></TableOfContent>" +
            "</SdPsDoc>";

        /// <summary>
        /// A unique folder per instance for the saved DLL and the Word file.
        /// </summary>
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "p028_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The report under test. The DLL path is set per run, the resource name is fixed, and
        /// ShortName and the product name are set by the overrides.
        /// </summary>
        class Review : PsReport2
        {
            public string Dll { get; set; }
            protected override string SdPsDocFile { get { return Resource; } }
            protected override string SdPsDocDll { get { return Dll; } }
            protected override PsUiStrings UiStrings { get { return new PsUiStrings { ProductFullName = "Endpoint Protection" }; } }
            public override string ShortName { get { return "P028REVIEW"; } }
        }

        public void Dispose()
        {
            // Any failure to delete is ignored, so cleanup cannot fail a test.
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        /// <summary>An assembly file holding the document as its only resource.</summary>
        string ResourceAssembly()
        {
            Directory.CreateDirectory(_Dir);
            string name = "P028Doc" + Guid.NewGuid().ToString("N");
            // Each call uses a new GUID name, so it saves a new assembly file in _Dir.
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, _Dir);
            var module = assembly.DefineDynamicModule(name, name + ".dll");
            // The XAML is stored as UTF-8 bytes in a public resource named Resource.
            module.DefineManifestResource(Resource, new MemoryStream(Encoding.UTF8.GetBytes(Xaml)), ResourceAttributes.Public);
            assembly.Save(name + ".dll");
            return Path.Combine(_Dir, name + ".dll");
        }

        static SdbFile NewReport()
        {
            // Done before Start so that the run reads the changed ping settings.
            QuietReport.PingsToClosedPort();

            var sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
            {
                // NAV's Date value falls below the finding's bound and SEP's does not. Only SEP
                // has a Rev row, with "7".
                new SdKeyValue("NAV", "Defs", "Date", "2020-01-01").Write(db);
                new SdKeyValue("SEP", "Defs", "Date", "2026-01-01").Write(db);
                new SdKeyValue("SEP", "Defs", "Rev", "7").Write(db);
            }
            return sdb;
        }

        /// <summary>The service that the report wrote into a new report database.</summary>
        ProactiveService RunReview()
        {
            var sdb = NewReport();
            // Runs the report. It reads the resource from the DLL and writes the document and the
            // service row.
            new Review { Dll = ResourceAssembly() }.DirectCmd(new ObjectName("Part028"), "Review");
            // The report writes exactly one service into the new database.
            using (Db db = sdb.OpenDb())
                return Assert.Single(ProactiveService.Lookup(db));
        }

        [Fact]
        public void ReportStoresItsDocument_ReadBackWithTextTablesChartFindingAndContents()
        {
            ProactiveService service = RunReview();
            // A non-zero row id links the service to its stored document.
            Assert.NotEqual(0, service.SdPsDocRowId);
            Assert.Equal("Endpoint Protection", service.UiStrings.ProductFullName);
            SdPsDoc doc = service.GetDoc();

            Assert.Equal("Endpoint Protection", doc.Product);
            // FindTop at Detail gives both sections in document order, numbered first and appendix
            // second.
            var contents = doc.FindTop<TableOfContent>(Display.Detail).ToList();
            Assert.Equal(new[] { "Definitions", "Settings" }, contents.Select(t => t.Title.UnTranslated));
            Assert.Equal(TableOfContent.TypeOf.Numbered, contents[0].Type);
            Assert.Equal(TableOfContent.TypeOf.Appendix, contents[1].Type);
            Assert.Contains("Definitions of the products found.", doc.Find<Text>(Display.All).Select(t => t.UnTranslated));

            // The static table was stored with the document; the query table runs when shown.
            var tables = doc.Find<Table>(Display.All).ToList();
            Assert.Null(tables[1].DataSource);
            Assert.Equal(new object[] { "Auto-Protect", "Enabled" }, tables[1].DataTable.Rows[0].ItemArray);
            Assert.IsType<DataSourceSql>(tables[0].DataSource);
            // Runs the table's query on the report database. ORDER BY Product puts NAV before SEP.
            tables[0].BeforeDisplay();
            Assert.Equal(new[] { "NAV", "SEP" }, tables[0].DataTable.Rows.Cast<DataRow>().Select(r => (string)r["Product"]));

            var chart = doc.Find<BarChart>(Display.All).Single();
            Assert.Equal("Revisions", chart.Title.UnTranslated);
            chart.BeforeDisplay();
            // Only SEP has a Rev row, so the chart has a single row whose Value is "7".
            Assert.Equal("7", Assert.Single(chart.DataTable.Rows.Cast<DataRow>())["Value"]);

            var finding = doc.Find<Finding>(Display.All).Single();
            // Evaluates the findings of the whole document. The TestSdb query returns NAV's row,
            // so the status becomes StatusIfRows (High) and the title becomes TitleIfRows. The
            // matching rows end up in Tests.
            Finding.BeforeDisplay(doc, Display.Detail, Output.Word);
            Assert.Equal(Status.High, finding.Status);
            Assert.Equal("Old definitions", finding.Title.UnTranslated);
            Assert.Equal("NAV", Assert.Single(((Table)finding.Tests).DataTable.Rows.Cast<DataRow>())["Product"]);
        }

        /// <summary>
        /// That document saved as Word the way the service tab's command does
        /// (CreateWordDocVM), the query table and the chart filled from the report database.
        /// </summary>
        [Fact]
        public void ServiceDocumentSavedAsWord_HoldsQueryTableChartAndFinding()
        {
            ProactiveService service = RunReview();
            string file = Path.Combine(_Dir, "Review.docx");
            // Writes the document as a .docx file. The Word writer fills the query table and the
            // chart from the report database as it goes.
            new Alvovio.Diag.Document.Word.PsWordDoc(service.GetDoc(), Display.WITHOUT_QUESTION, null).Create(file);

            using (var docx = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(file, false))
            {
                string text = docx.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Definitions of the products found.", text);
                // NAV's Date value comes only from the SQL table, so it shows that the query ran
                // when the file was saved.
                Assert.Contains("2020-01-01", text);
                Assert.Contains("Old definitions", text);
                Assert.Contains("Auto-Protect", text);
                // Exactly one chart part. Its XML holds the chart title and the SEP category.
                string chart = Assert.Single(docx.MainDocumentPart.ChartParts).ChartSpace.InnerXml;
                Assert.Contains("Revisions", chart);
                Assert.Contains("SEP", chart);
            }
        }
    }
}
