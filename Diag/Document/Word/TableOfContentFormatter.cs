/*
 * Writes table-of-contents elements into the Word body as headings. Appendices get a lettered
 * title, numbered sections go into numbered lists, and unnumbered sections are plain headings.
 * Children are rendered with the TOC level raised by one. The TOC ordinal is advanced both in the
 * bookmark pass and in the add pass, so that both passes count elements the same way. Top-level
 * entries start on a new page unless the element suppresses the page break.
 */
using System;
using System.Collections.Generic;
using Novacode;
using Alvovio.Diag.Ui.Net4;
using System.Drawing;

namespace Alvovio.Diag.Document.Word
{
  using Paragraph = Novacode.Paragraph;

  internal static class TableOfContentFormatterExtension
  {
    internal static List AddNumbered(
      this Alvovio.Diag.Document.TableOfContent tocElement,
      WordDocSettings wordDocSettings,
      List list = null)
    {
      DocX docX = wordDocSettings.DocX;
      string contentItem = tocElement.Title.GetTranslated();
      if (list != null)
      {
        docX.AddList(null, wordDocSettings.TocLevel, ListItemType.Numbered, wordDocSettings.StartNumber);
        docX.AddListItem(list, "MarkTest", 0, ListItemType.Numbered);
      }
      else
      {
        // OnAdd calls this without a list, so each numbered entry gets its own new list at the
        // current TOC level, holding one empty item.
        list = docX.AddList(null, wordDocSettings.TocLevel, ListItemType.Numbered, null, false, true);
        docX.AddListItem(list, "", wordDocSettings.TocLevel);
      }
      int index = list.Items.Count - 1;
      // Linked entries carry a bookmark named by the element's Id, so that other content can point
      // at this heading.
      if (tocElement.IsLinkedTo)
        list.Items[index].AppendBookmark(tocElement.Id).Append(contentItem);
      else
        list.Items[index].Append(contentItem);
      TableOfContentFormatter.FormatTocTitle(list.Items[index], wordDocSettings.TocLevel);
      // A list that holds exactly one item is newly made, so it is inserted into the document
      // once.
      if (list.Items.Count == 1)
        docX.InsertList(list);

      if (wordDocSettings.TocLevel == 0 && !tocElement.SuppressPageBreak)
        list.Items[index].InsertPageBreakBeforeSelf();
      return list;
    }

  }

  /// <summary>
  /// Appendix letters are shared statically and keyed to the document through a weak reference,
  /// which does not keep a finished document alive.
  /// </summary>
  internal class TableOfContentFormatter : Formatter<Alvovio.Diag.Document.TableOfContent>
  {
    /// <summary>
    /// The appendix letter is static; it restarts at 'A' when appendices are added to a different
    /// document.
    /// </summary>
    private static char _Appendix = 'A';

    /// <summary>
    /// The document that the current appendix letter belongs to.
    /// </summary>
    private static readonly WeakReference _AppendixDocX = new WeakReference(null);

    protected override WordDocSettings OnBeforeItems(
      Alvovio.Diag.Document.TableOfContent element,
      WordDocSettings wordDocSettings)
    {
      // Child elements render with a copy of the settings one TOC level deeper, which leaves the
      // parent's level unchanged.
      WordDocSettings itemSettings = new WordDocSettings(wordDocSettings);
      itemSettings.IncrementTocLevel();
      return itemSettings;
    }

    protected override void OnSetBookmark(Alvovio.Diag.Document.TableOfContent element, WordDocSettings wordDocSettings)
    {
      // Advances the ordinal once per element during the bookmark pass, matching the single
      // advance in OnAdd.
      wordDocSettings.IncrementTocOrdinal();
    }

    protected override void OnAdd(
      Alvovio.Diag.Document.TableOfContent element,
      WordDocSettings wordDocSettings)
    {
      switch (element.Type)
      {
        case Alvovio.Diag.Document.TableOfContent.TypeOf.Appendix:
          this.AddAppendix(element, wordDocSettings);
          break;
        case Alvovio.Diag.Document.TableOfContent.TypeOf.Numbered:
          element.AddNumbered(wordDocSettings);
          break;
        case Alvovio.Diag.Document.TableOfContent.TypeOf.NotNumbered:
          this.AddPreface(element, wordDocSettings);
          break;
        case Alvovio.Diag.Document.TableOfContent.TypeOf.Custom:
          // Custom entries write nothing and, unlike the other types, do not advance the ordinal.
          return;
        default:
          throw new ArgumentOutOfRangeException();
      }
      wordDocSettings.IncrementTocOrdinal();
    }

    private void AddAppendix(Alvovio.Diag.Document.TableOfContent tocElement, WordDocSettings wordDocSettings)
    {
      // Seeing a different document restarts lettering: the first appendix of each document is
      // 'A', then 'B', and so on.
      if (!object.ReferenceEquals(_AppendixDocX.Target, wordDocSettings.DocX))
      {
        _AppendixDocX.Target = wordDocSettings.DocX;
        _Appendix = 'A';
      }
      string titleText = string.Format("Appendix {0}  {1}", _Appendix, tocElement.Title.GetTranslated());
      this.AddTocTitle(wordDocSettings, titleText, tocElement.SuppressPageBreak);
      ++TableOfContentFormatter._Appendix;
    }

    private void AddPreface(Alvovio.Diag.Document.TableOfContent tocElement, WordDocSettings wordDocSettings)
    {
      this.AddTocTitle(wordDocSettings, tocElement.Title.GetTranslated(), tocElement.SuppressPageBreak);
    }

    private void AddTocTitle(WordDocSettings wordDocSettings, string titleText, bool suppressPageBreak)
    {
      Paragraph paragraph = wordDocSettings.DocX.InsertParagraph(titleText);
      FormatTocTitle(paragraph, wordDocSettings.TocLevel);
      if (wordDocSettings.TocLevel == 0 && !suppressPageBreak)
        paragraph.InsertPageBreakBeforeSelf();
    }

    /// <summary>
    /// Casts the TOC level to a HeadingType, so each level maps to its own heading style, then
    /// clears the indentation and forces black text.
    /// </summary>
    internal static void FormatTocTitle(Paragraph para, int level)
    {
      para.Heading((HeadingType)level);

      para.IndentationFirstLine = 0.0f;
      para.IndentationHanging = 0.0f;
      para.IndentationAfter = 0.0f;
      para.IndentationAfter = 0.0f;
      para.Color(Color.Black);
    }
  }
}
