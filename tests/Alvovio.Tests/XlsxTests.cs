/*
 * Fills DataTables into Workbook and Worksheet objects, saves them to a temporary .xlsx file, then
 * reopens that file with the Open XML SDK to check what was written. The checks cover sheet names,
 * text cells stored as shared strings, and numbers stored inline. They also cover number
 * formatting under a comma-decimal culture and the renaming of sheet names that differ only in
 * case. Each test instance gets its own file path, which Dispose deletes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Alvovio.Diag.Ui.Net4.Xlsx;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Alvovio.Tests
{
    /// <summary>
    /// A DataTable written to an .xlsx workbook (Workbook/Worksheet).
    /// </summary>
    public class XlsxTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test writes to its own GUID-named file.
        /// </summary>
        readonly string _File = Path.Combine(Path.GetTempPath(), "p021_" + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose()
        {
            // Any error while deleting is swallowed, so cleanup never fails a test.
            try { File.Delete(_File); } catch (Exception) { }
        }

        /// <summary>
        /// The repeated "alpha" lets the test check that texts are shared: Name, Count, alpha and
        /// beta make four distinct strings.
        /// </summary>
        static DataTable Table()
        {
            var dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Count", typeof(int));
            dt.Rows.Add("alpha", 3);
            dt.Rows.Add("beta", 5);
            dt.Rows.Add("alpha", 7);
            return dt;
        }

        [Fact]
        public void Save_WritesTheTable_TextsSharedAndNumbersInline()
        {
            using (var book = new Workbook())
            {
                book.Sheets.Add(new Worksheet(book, "Scan/Results", Table()));
                book.Save(_File);
            }

            using (var xlsx = SpreadsheetDocument.Open(_File, false))
            {
                var sheet = xlsx.WorkbookPart.Workbook.Sheets.Elements<S.Sheet>().Single();
                // Sheet names may not contain '/', so the given "Scan/Results" is expected back
                // with a space in its place.
                Assert.Equal("Scan Results", sheet.Name.Value);
                var cells = ((WorksheetPart)xlsx.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<S.Cell>()
                    .ToDictionary(c => c.CellReference.Value);
                var strings = xlsx.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<S.SharedStringItem>()
                    .Select(s => s.InnerText).ToList();
                // A text cell's value is an index into the shared string table, so A2 and A4 both
                // resolve to the one "alpha" entry.
                Func<string, string> text = r => strings[int.Parse(cells[r].CellValue.Text)];
                Assert.Equal("Name", text("A1"));
                Assert.Equal("Count", text("B1"));
                Assert.Equal("alpha", text("A2"));
                Assert.Equal("alpha", text("A4"));
                Assert.Equal("3", cells["B2"].CellValue.Text);
                // No DataType attribute means the cell holds a plain number written inline, not a
                // shared-string index.
                Assert.Null(cells["B2"].DataType);
                Assert.Equal(4, strings.Count);
            }
        }

        [Fact]
        public void Save_DecimalCommaCulture_WritesNumbersWithAPoint()
        {
            var dt = new DataTable();
            dt.Columns.Add("Ratio", typeof(double));
            dt.Rows.Add(1.5);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 1.5 formats as "1,5", so the assertion below shows the writer formats
            // numbers independently of the current culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var book = new Workbook())
                {
                    book.Sheets.Add(new Worksheet(book, "Data", dt));
                    book.Save(_File);
                }
            }
            finally
            {
                // Restored even when saving throws, so later code on this thread keeps its
                // culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            using (var xlsx = SpreadsheetDocument.Open(_File, false))
            {
                var sheet = xlsx.WorkbookPart.Workbook.Sheets.Elements<S.Sheet>().Single();
                var cell = ((WorksheetPart)xlsx.WorkbookPart.GetPartById(sheet.Id)).Worksheet.Descendants<S.Cell>()
                    .Single(c => c.CellReference.Value == "A2");
                Assert.Equal("1.5", cell.CellValue.Text);
            }
        }

        [Fact]
        public void Save_SheetNamesDifferingOnlyInCase_AreNumbered()
        {
            using (var book = new Workbook())
            {
                book.Sheets.Add(new Worksheet(book, "Data", Table()));
                book.Sheets.Add(new Worksheet(book, "data", Table()));
                book.Save(_File);
            }

            using (var xlsx = SpreadsheetDocument.Open(_File, false))
            {
                var names = xlsx.WorkbookPart.Workbook.Sheets.Elements<S.Sheet>().Select(s => s.Name.Value).ToArray();
                // Sheet names clash regardless of case, so the second sheet keeps its own casing
                // and gets the suffix 1.
                Assert.Equal(new[] { "Data", "data1" }, names);
            }
        }
    }
}
