/*
 * Renders a Text element by appending it, under the current settings, to the paragraph those
 * settings hold.
 */
using System.Diagnostics;
using Novacode;
using Alvovio.Diag.Ui.Net4;

namespace Alvovio.Diag.Document.Word
{
  [DebuggerStepThrough]
  internal class TextFormatter : Formatter<Text>
  {
    protected override void OnAdd(Text element, WordDocSettings wordDocSettings)
    {
      wordDocSettings.Paragraph.Append(element, wordDocSettings);
    }
  }
}
