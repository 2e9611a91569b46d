using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Diag.Ui.Net4;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// On a report opened from a file (read-only, as AppUi.OpenReport reads it),
    /// the company-name dialog's OK keeps the name, and the Word document saved next is headed
    /// with it.
    /// </summary>
    [Collection("App.Current")]
    public class CompanyNameTests : IDisposable
    {
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "p020_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_Dir, true); } catch (Exception) { }
        }

        [Fact]
        public void NameGivenOnAnOpenedReportHeadsTheWordDocument()
        {
            Directory.CreateDirectory(_Dir);
            SdbFile collected = QuietReport.Start();
            string copy = Path.Combine(_Dir, "Opened.SdDb");
            File.Copy(collected.FileNameInTemp, copy);
            var opened = new SdbFile(false);
            opened.ReadAsSecondary(copy, Path.Combine(_Dir, "Opened.sdbz"));
            UserSdb.Current.Sdb = opened;

            // What the dialog's OK command does with the name.
            CompanyNameUI.WriteCompanyName("Contoso P020");

            string file = Path.Combine(_Dir, "Overview.docx");
            new PsDocx().Create(new Document { Title = new Span("Protection overview", Translate.No) }, file);
            using (var docx = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(file, false))
                Assert.Contains("Contoso P020", docx.MainDocumentPart.Document.Body.InnerText);
        }
    }
}
