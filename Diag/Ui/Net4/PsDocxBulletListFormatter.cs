/*
 * Renders a BulletList as a Word list, adding an empty item for each list item for which
 * Display.IsWordDoc(context) holds and formatting its spans into that item's paragraph. Unless
 * NoSpaceBefore is set, the first item gets a LineSpacingBefore of 12, and the finished list is
 * then inserted into the document.
 */
using System.Collections.Generic;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net4
{
    class PsDocxBulletListFormatter : PsDocxFormatter<BulletList>
    {
         protected override void DoFormat(DocX doc, BulletList bulletlist, Display context, FontStyle parent_style)
         {
             List theList = doc.AddList();

             // Counts only the items actually added, so skipped items don't shift spans onto the
             // wrong entry.
             int theIndex = 0;
             foreach (ListItem putItem in bulletlist.Items)
             {
                 if( putItem.Display.IsWordDoc(context))
                 {
                     doc.AddListItem(theList, "");

                     foreach (SpanBase putSpan in putItem.Spans)
                     {
                         PsDocxFormatter.Format(doc, theList.Items[theIndex], putSpan, context, parent_style);
                     }

                     theIndex++;
                 }
             }

             if (!bulletlist.NoSpaceBefore)
             {
                 if (theList.Items.Count > 0)
                 {
                     theList.Items[0].LineSpacingBefore = 12;
                 }
             }

             doc.InsertList(theList);
         }
    }
}
