/*
 * A flow-document paragraph that can carry a ParagraphScript. Each time the paragraph raises
 * Loaded with Script set, the script runs with this paragraph as its argument, and any exception
 * it lets through is shown in a message box.
 */
using System;

using System.Windows;
using System.Security.Principal;
using Alvovio.Diag.Framework.Win;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
    public class Paragraph:System.Windows.Documents.Paragraph
    {
        public ParagraphScript Script { get; set; }

        public Paragraph()
        {
            Loaded += new RoutedEventHandler(Paragraph_Loaded);
        }

        /// <summary>
        /// This chains to the parameterless constructor so that the Loaded handler is attached here
        /// as well.
        /// </summary>
        public Paragraph(Inline inline)
            : this()
        {
            Inlines.Add(inline);
        }

        void Paragraph_Loaded(object sender, RoutedEventArgs e)
        {
            if(Script != null)
            {
                try
                {
                    Script.Run(this);
                }
                catch (Exception ex)
                {
                    SdMessageBox.Show("Script exception: " + ex.ToString());
                }
            }
        }
    }
}
