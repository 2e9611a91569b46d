/*
 * Builds a Word report from an SdPsDoc with the DocX library. Create runs the build steps in a
 * fixed order: page layout, title page, headers, footers, table of contents, report body and end
 * page. A cancellation check sits between most steps, and the open language database feeds the
 * translated strings. The body is written by passing a WordDocSettings, which shares this object's
 * DocX and display flags, to each table-of-contents element. After saving, the packed styles.xml
 * and numbering.xml parts of the saved file are rewritten directly, so those edits must follow
 * Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Db = Alvovio.Diag.Framework.Db;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net4;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Ext;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Document.Word
{
  using Alignment = Novacode.Alignment;
  using Paragraph = Novacode.Paragraph;

  /// <summary>
  /// Holds the DocX being built and the source report; DocX is null until Create runs, so
  /// WordDocSettings must not be built before that.
  /// </summary>
  public class PsWordDoc
  {
    private readonly Display _Display;
    /// <summary>
    /// May be null, in which case the build can never be cancelled.
    /// </summary>
    private readonly BackgroundWorker _Bw;

    internal DocX DocX { get; private set; }
    internal SdPsDoc SdPsDoc { get; private set; }

    public PsWordDoc(SdPsDoc sdPsDoc, Display display, BackgroundWorker bw)
    {
      SdPsDoc = sdPsDoc;
      _Display = display;
      _Bw = bw;
    }

    public void Create(string file)
    {
      DocX = DocX.Create(file, DocumentTypes.Document);
      try
      {
        // GetDbLang can return null; a using block on null skips Dispose, and the null is passed
        // on to Translate.
        using (DbLang dbLang = this.GetDbLang())
        {
          this.CheckIfCancel();
          this.CreateLayout();
          this.CheckIfCancel();
          this.AddTitlePage(dbLang);
          this.CheckIfCancel();
          this.AddHeaders(dbLang);
          this.CheckIfCancel();
          this.AddFooters();
          this.CheckIfCancel();
          this.AddTableOfContents();
          this.AddSdPsDoc();
          this.CheckIfCancel();
          this.AddEndPage(dbLang);
        }
        this.CheckIfCancel();
        // Everything above only edits the in-memory DocX; the package-level edits below work on
        // the saved file.
        this.DocX.Save();
        // Passes the package paths of the document relationships part and the first header's
        // relationships part.
        WordDocExt.CopyPackedFile(file, "word\\_rels\\document.xml.rels", "word\\_rels\\header1.xml.rels");
        // Passes an empty list, so no appendix numbering is applied and only the heading and TOC
        // styles plus dotted decimal numbering are rewritten.
        this.WriteHeadingStyles(file, new List<int>());
      }
      catch (OperationCanceledException)
      {
      }
      catch (Exception ex)
      {
        // Any other failure is reported to the Debug target and then rethrown to the caller.
        ex.ReportTo(Help.ReportException.To.Debug);
        throw;
      }
    }

    /// <summary>
    /// Returns null when the user has no current database, and translations then get no language
    /// database.
    /// </summary>
    private DbLang GetDbLang()
    {
      DbFile sdb = Globals.UserSdb.Current.Sdb;
      return sdb == null ? null : sdb.OpenDbLang();
    }

    /// <summary>
    /// Throws OperationCanceledException, which Create catches, so a cancel request stops the build
    /// at the next check.
    /// </summary>
    private void CheckIfCancel()
    {
      if (this._Bw != null && this._Bw.CancellationPending)
        throw new OperationCanceledException();
    }

    private void CreateLayout()
    {
      this.DocX.PageLayout.Orientation = Orientation.Portrait;
      this.DocX.PageWidth = 816f;
      this.DocX.PageHeight = 1056f;
    }

    private void AddTitlePage(DbLang dbLang)
    {
      Paragraph logoParagraph = this.DocX.InsertParagraph("");
      logoParagraph.Alignment = Alignment.left;
      logoParagraph.LineSpacingBefore = 0.0f;
      // A one-pixel bitmap filled with a single color becomes a full-height colored strip once it
      // is stretched to 120 by 1056 and pinned to the page's top-left corner.
      Bitmap bitmap = new Bitmap(1, 1);
      using (Graphics graphics = Graphics.FromImage(bitmap))
      {
        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(255, 192, 0));
        Rectangle rectangle = new Rectangle(0, 0, 1, 1);
        graphics.FillRectangle(solidBrush, rectangle);
      }
      Novacode.Picture image;
      using (MemoryStream memoryStream = new MemoryStream())
      {
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        // Bitmap.Save leaves the stream positioned at its end, so it is rewound before DocX reads
        // the image.
        memoryStream.Seek(0L, SeekOrigin.Begin);
        image = this.DocX.AddImage(memoryStream).CreatePicture();
        image.SetPictureShape(RectangleShapes.rect);
        image.Width = 120;
        image.Height = 1056;
      }
      image.PositionTopLeftOfPage();
      logoParagraph.AppendPicture(image);
      // The logo is added only if the helper returns a picture; otherwise only the strip appears.
      Novacode.Picture alvovioLogoPicture = this.DocX.CreateAlvovioLogoPicture(288);
      if (alvovioLogoPicture != null)
      {
        logoParagraph.AppendPicture(alvovioLogoPicture);
      }
      Paragraph titleParagraph = this.DocX.InsertParagraph(this.GetTitle(dbLang, true), false, new Formatting() { Size = new double?(20.0), Bold = new bool?(true) });
      titleParagraph.Alignment = Alignment.center;
      titleParagraph.LineSpacingBefore = 160f;
      // The "provided by" block and the version line appear only when the Detail display flag is
      // set.
      if (!_Display.HasFlag(Display.Detail))
        return;
      Paragraph providedByParagraph = this.DocX.InsertParagraph("ProvidedBy_LT".Translate(null, dbLang), false, new Formatting() { Size = new double?(12.0) }).Append("\r\n\r\n<NAME>\r\n<POSITION>").Color(Color.Red).Bold().FontSize(12.0).Append("\r\nPremium Support Services").FontSize(12.0);
      providedByParagraph.LineSpacingBefore = 144f;
      // Without a version the title page ends after the "provided by" block.
      if (this.SdPsDoc.Version == null)
        return;
      Paragraph versionParagraph = this.DocX.InsertParagraph(LtString.Format("{1}: {2}", "Version_LT", this.SdPsDoc.Version).Translate(null, null), false, new Formatting() { Size = new double?(12.0) });
      versionParagraph.LineSpacingBefore = 40f;
    }

    /// <summary>
    /// On the title page this returns several lines: product, review title, a blank line, the "for
    /// customer" label and the company. For the header it returns the product plus a single
    /// translated line that embeds the company. Detail display selects the configuration-review
    /// keys and any other display selects the protection-overview keys.
    /// </summary>
    private string GetTitle(DbLang dbLang, bool isTitlePage)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(this.SdPsDoc.Product);
      if (isTitlePage)
      {
        var titleKey = _Display.HasFlag(Display.Detail) ? "ConfigurationReview_LT" : "ProtectionOverviewReview_LT";
        stringBuilder.AppendLine(titleKey.Translate(null, dbLang));
        stringBuilder.AppendLine();
        stringBuilder.AppendLine(LtString.Format("{1}:", "ForCustomer_LT").Translate(dbLang));
        stringBuilder.AppendLine(SdPsDoc.Company);
      }
      else
      {
        string titleKey = _Display.HasFlag(Display.Detail) ? "ConfigurationReviewFor_LT" : "ProtectionOverviewReviewFor_LT";
        stringBuilder.AppendLine(LtString.Format(titleKey, SdPsDoc.Company).Translate(null, dbLang));
      }
      return stringBuilder.ToString();
    }

    private void AddHeaders(DbLang dbLang)
    {
      this.DocX.AddHeaders();
      // With a different first page, the title page does not show the odd header built below.
      this.DocX.DifferentFirstPage = true;
      // A one-row, two-cell table inserted before the header's first paragraph puts the logo on
      // the left and the right-aligned title on the right; all four borders of both cells are
      // cleared.
      Novacode.Table table = this.DocX.Headers.odd.Paragraphs[0].InsertTableBeforeSelf(1, 2);
      Border noneStyle = new Border { Tcbs = BorderStyle.Tcbs_nil };
      Novacode.Cell logoCell = table.Rows[0].Cells[0];
      logoCell.Width = 200.0;
      logoCell.SetBorder(TableCellBorderType.Left, noneStyle);
      logoCell.SetBorder(TableCellBorderType.Bottom, noneStyle);
      logoCell.SetBorder(TableCellBorderType.Top, noneStyle);
      logoCell.SetBorder(TableCellBorderType.Right, noneStyle);
      Paragraph logoParagraph = logoCell.Paragraphs[0];
      Novacode.Picture alvovioLogoPicture = this.DocX.CreateAlvovioLogoPicture(144);
      if (alvovioLogoPicture != null)
      {
        logoParagraph.AppendPicture(alvovioLogoPicture);
      }
      Novacode.Cell titleCell = table.Rows[0].Cells[1];
      titleCell.Width = 400.0;
      titleCell.SetBorder(TableCellBorderType.Left, noneStyle);
      titleCell.SetBorder(TableCellBorderType.Bottom, noneStyle);
      titleCell.SetBorder(TableCellBorderType.Top, noneStyle);
      titleCell.SetBorder(TableCellBorderType.Right, noneStyle);
      Paragraph titleParagraph = titleCell.Paragraphs[0];
      titleParagraph.InsertText(this.GetTitle(dbLang, false), false, new Formatting() { Size = new double?(11.0), Bold = new bool?(true) });
      titleParagraph.Alignment = Alignment.right;
    }

    private void AddFooters()
    {
      this.DocX.AddFooters();
      Novacode.Table table = this.DocX.Footers.odd.Paragraphs[0].InsertTableBeforeSelf(1, 2);
      Border noneStyle = new Border { Tcbs = BorderStyle.Tcbs_nil };
      Novacode.Cell copyrightCell = table.Rows[0].Cells[0];
      copyrightCell.Width = 200.0;
      // Only the left, bottom and right borders are cleared, so each footer cell keeps its top
      // border as a rule above the footer.
      copyrightCell.SetBorder(TableCellBorderType.Left, noneStyle);
      copyrightCell.SetBorder(TableCellBorderType.Bottom, noneStyle);
      copyrightCell.SetBorder(TableCellBorderType.Right, noneStyle);
      copyrightCell.Paragraphs[0].InsertText("© " + DateTime.Now.Year, false);
      Novacode.Cell pageCell = table.Rows[0].Cells[1];
      pageCell.Width = 400.0;
      pageCell.SetBorder(TableCellBorderType.Left, noneStyle);
      pageCell.SetBorder(TableCellBorderType.Bottom, noneStyle);
      pageCell.SetBorder(TableCellBorderType.Right, noneStyle);
      Paragraph paragraph = pageCell.Paragraphs[0];
      paragraph.Alignment = Alignment.right;
      paragraph.AppendPageNumber(PageNumberFormat.normal);
    }

    private void AddTableOfContents()
    {
      // The check uses the Detail display rather than the build's own display flags, and the table
      // of contents is skipped when no TableOfContent element is found.
      if (!this.SdPsDoc.Find<TableOfContent>(Display.Detail).Any())
        return;
      // The page break after the current last paragraph makes the table of contents start on a new
      // page.
      this.DocX.Paragraphs[this.DocX.Paragraphs.Count - 1].InsertPageBreakAfterSelf();
      string text = new Text("TableOfContents_LT").ToString();
      // The 3 is the deepest heading level passed to the table of contents.
      this.DocX.InsertTableOfContents(text, TableOfContentsSwitches.H | TableOfContentsSwitches.U | TableOfContentsSwitches.Z, null, 3, new int?());
    }

    private void AddSdPsDoc()
    {
      WordDocSettings settings = new WordDocSettings(this, _Display);
      CheckIfCancel();
      // Findings get their display-time preparation first, through the static call; the loop below
      // excludes Finding so that no finding is prepared twice.
      Finding.BeforeDisplay(SdPsDoc, _Display, Output.Word);
      // Tables and charts whose data source runs at display time read the report now.
      foreach (var element in SdPsDoc.Find<IBeforeDisplay>(_Display).Where(p => !(p is Finding))) element.BeforeDisplay();
      // The three bookmark passes all run before any content is added. Each pass resets the TOC
      // counters and advances them once per displayed element, in the same order that AddTocType
      // uses later.
      SetBookmark(TableOfContent.TypeOf.NotNumbered, settings);
      SetBookmark(TableOfContent.TypeOf.Numbered, settings);
      SetBookmark(TableOfContent.TypeOf.Appendix, settings);
      // Sections are written in this order: unnumbered, then numbered, then appendices, which sets
      // their order in the document.
      this.AddTocType(TableOfContent.TypeOf.NotNumbered, settings);
      this.AddTocType(TableOfContent.TypeOf.Numbered, settings);
      this.AddTocType(TableOfContent.TypeOf.Appendix, settings);
    }

    private void SetBookmark(TableOfContent.TypeOf type, WordDocSettings wordDocSettings)
    {
      CheckIfCancel();
      // Only top-level elements of the given type that are displayed under these settings are
      // included; their children are reached through each element's own handling.
      IEnumerable<TableOfContent> tableOfContents = from p in this.SdPsDoc.FindTop<TableOfContent>(wordDocSettings.Display)
                                                          where p != null && p.Type == type && p.IsDisplayed(wordDocSettings)
                                                          select p;
      CheckIfCancel();
      wordDocSettings.ResetToc();
      foreach (TableOfContent tocElement in tableOfContents)
        tocElement.SetBookmark(wordDocSettings);
    }

    private void AddTocType(TableOfContent.TypeOf type, WordDocSettings wordDocSettings)
    {
      CheckIfCancel();
      IEnumerable<TableOfContent> tableOfContents = from p in this.SdPsDoc.FindTop<TableOfContent>(wordDocSettings.Display)
        where p != null && p.Type == type && p.IsDisplayed(wordDocSettings)
        select p;
      CheckIfCancel();
      wordDocSettings.ResetToc();
      foreach (TableOfContent tocElement in tableOfContents)
        tocElement.AddToDocx(wordDocSettings);
    }

    /// <summary>
    /// Reads a part from the saved package, edits its XML and writes it back; a part that is
    /// missing is skipped. Heading1 to Heading3 each get their own size and two flags, and the TOC
    /// styles are adjusted too.
    /// </summary>
    private void WriteHeadingStyles(string filename, IEnumerable<int> appendix_numids = null)
    {
      XDocument styles = WordDocExt.ReadPackedXmlFile(filename, "word\\styles.xml");
      if (styles != null)
      {
        WordDocExt.AdjustHeadingStyle(styles.Root, "Heading1", 32, true, false);
        WordDocExt.AdjustHeadingStyle(styles.Root, "Heading2", 28, false, false);
        WordDocExt.AdjustHeadingStyle(styles.Root, "Heading3", 26, false, true);
        WordDocExt.AdjustTOCStyles(styles.Root);
        WordDocExt.ReplacePackedXmlFile(filename, "word\\styles.xml", styles);
      }
      XDocument numbering = WordDocExt.ReadPackedXmlFile(filename, "word\\numbering.xml");
      if (numbering == null)
        return;
      WordDocExt.SetDottedDecimalNumbering(numbering.Root, 0);
      // A null argument would fail here; Create passes an empty list.
      foreach (int numId in appendix_numids)
        WordDocExt.SetAppendixNumbering(numbering.Root, numId);
      WordDocExt.ReplacePackedXmlFile(filename, "word\\numbering.xml", numbering);
    }

    private void AddEndPage(DbLang dbLang)
    {
      // The end page starts in a new section and repeats the title page's strip-and-logo layout
      // with a different logo size.
      this.DocX.InsertSectionPageBreak(false);
      Paragraph logoParagraph = this.DocX.InsertParagraph("");
      logoParagraph.Alignment = Alignment.right;

      Bitmap bitmap = new Bitmap(1, 1);
      using (Graphics graphics = Graphics.FromImage(bitmap))
      {
        SolidBrush solidBrush = new SolidBrush(Color.FromArgb(255, 192, 0));
        Rectangle rectangle = new Rectangle(0, 0, 1, 1);
        graphics.FillRectangle(solidBrush, rectangle);
      }

      Novacode.Picture image;
      using (MemoryStream memoryStream = new MemoryStream())
      {
        bitmap.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Seek(0L, SeekOrigin.Begin);
        image = this.DocX.AddImage(memoryStream).CreatePicture();
        image.SetPictureShape(RectangleShapes.rect);
        image.Width = 120;
        image.Height = 1056;
      }
      image.PositionTopLeftOfPage();
      logoParagraph.AppendPicture(image);
      Novacode.Picture alvovioLogoPicture = this.DocX.CreateAlvovioLogoPicture(264);
      if (alvovioLogoPicture != null)
      {
        logoParagraph.AppendPicture(alvovioLogoPicture);
      }
      string message = LtString.Format("PsDocCopyright_LT", "Alvovio Corporation (Alvovio)", DateTime.Now.Year);
      string translatedMessage = message.Translate(dbLang);
      Paragraph copyrightParagraph = this.DocX.InsertParagraph(translatedMessage, false, new Formatting()
      {
        Size = new double?(10.0)
      });
      copyrightParagraph.LineSpacingBefore = 432f;
      using (new OverrideCurrentCulture())
        copyrightParagraph.IndentationBefore = InToCm(3.0);
    }

    /// <summary>
    /// Converts inches to centimetres: for example, 3.0 becomes 7.62.
    /// </summary>
    internal static float InToCm(double inches)
    {
      return (float) (inches * 2.54);
    }
  }


  /// <summary>
  /// Carries the per-call rendering state that formatters pass down. A null Paragraph means content
  /// goes into the document body, while a set Paragraph means it goes into that paragraph, such as
  /// a table cell.
  /// </summary>
  internal class WordDocSettings : Settings
  {
    internal Paragraph Paragraph { get; set; }
    internal bool InCell { get; set; }
    internal int? StartNumber { get; set; }
    internal DocX DocX { get; private set; }

    internal WordDocSettings(PsWordDoc psWordDoc, Display display)
      : base(display, Output.Word, psWordDoc.SdPsDoc)
    {
      this.DocX = psWordDoc.DocX;
      // A document-level style, when present, is pushed as the base style for all content.
      if (psWordDoc.SdPsDoc.Style != null)
        this.Styles.Push(psWordDoc.SdPsDoc.Style);
    }

    /// <summary>
    /// Makes a copy for nested content, so a formatter can set Paragraph or InCell for one cell
    /// without changing its caller's settings. StartNumber is not copied here.
    /// </summary>
    internal WordDocSettings(WordDocSettings wordDocSettings)
      : base(wordDocSettings)
    {
      this.Paragraph = wordDocSettings.Paragraph;
      this.InCell = wordDocSettings.InCell;
      this.DocX = wordDocSettings.DocX;
    }
  }
}
