/*
 * Renders a TextList as a bulleted or numbered Word list, keeping only the items whose Display
 * flags include the current display. The list is inserted only if at least one item remains.
 */
using System;
using System.Diagnostics;
using Novacode;
using Alvovio.Diag.Ui.Net4;

namespace Alvovio.Diag.Document.Word
{
  [DebuggerStepThrough]
  internal class TextListFormatter : Formatter<TextList>
  {
    protected override void OnAdd(TextList element, WordDocSettings wordDocSettings)
    {
      if (element.Items.Count == 0)
        return;
      ListItemType listItemType = element.Type == TextList.TextListType.Bulleted ? ListItemType.Bulleted : ListItemType.Numbered;
      List list = wordDocSettings.DocX.AddList(null, 0, listItemType);
      int index = 0;
      Predicate<Text> match = p => p.Display.HasFlag(wordDocSettings.Display);
      foreach (Text current in element.Items.FindAll(match))
      {
        wordDocSettings.DocX.AddListItem(list, "", 0, listItemType);
        current.SetStyle(wordDocSettings.Styles);
        list.Items[index++].Append(current, wordDocSettings);
      }
      if (index == 0)
        return;
      // Spacing is set on the first item only, so that it separates the whole list from the
      // content above it.
      list.Items[0].LineSpacingBefore = element.LineSpacingBefore;
      wordDocSettings.DocX.InsertList(list);
    }
  }
}
