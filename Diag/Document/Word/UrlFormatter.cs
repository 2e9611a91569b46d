/*
 * Appends a hyperlink that has the translated text and the element's Uri to the current paragraph.
 * If anything fails, for example a Uri string that cannot be parsed, the failure is reported to
 * Debug with the Uri and the untranslated text, and nothing is appended.
 */
using System;
using System.Diagnostics;
using Novacode;
using Alvovio.Help;

namespace Alvovio.Diag.Document.Word
{
  [DebuggerStepThrough]
  internal class UrlFormatter : Formatter<Url>
  {
    protected override void OnAdd(Url element, WordDocSettings wordDocSettings)
    {
      try
      {
        Hyperlink hyperlink = wordDocSettings.DocX.AddHyperlink(element.GetTranslated(), new Uri(element.Uri));
        wordDocSettings.Paragraph.AppendHyperlink(hyperlink);
      }
      catch (Exception ex)
      {
        string str = string.Format("Url.Uri: '{0}', Url.UnTranslated: {1}", element.Uri, element.UnTranslated);
        ex.ReportTo(Help.ReportException.To.Debug, str);
      }
    }
  }
}
