using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Paragraph whose plain runs are translated in place when it is loaded.
    /// </summary>
    public class ParagraphLt : System.Windows.Documents.Paragraph
    {
        /// <summary>
        /// The dictionary where the text is to be localized from.
        /// </summary>
        public FlowDoc3.LocalizeType LocalizeFrom { get; set; }

        public ParagraphLt()
        {
            // Upon the load of this run, localize the text using language file.
            Loaded += new RoutedEventHandler(ParagraphLt_Loaded);
        }

        void ParagraphLt_Loaded(object sender, RoutedEventArgs e)
        {
            // Translate the text to the current language.

            // Get the text from the language dictionary.
            TranslationContext translationContext = (LocalizeFrom == FlowDoc3.LocalizeType.Local) ? TranslationContext.Local : TranslationContext.Sdb;
            using (DbLang dbLang = App.Current.OpenDbLang(translationContext))
            {
                InlineCollectionLt(dbLang, Inlines);
            }
        }

        internal static void InlineCollectionLt(DbLang dbLang, InlineCollection inlines)
        {
            // Works on a copy, so the collection can change while it is being walked.
            List<Inline> inlineCopy = new List<Inline>(inlines);
            foreach (Inline inline in inlineCopy)
            {
                // Only direct runs are translated; runs inside spans and other inlines are left as
                // they are.
                if (inline is Run)
                    (inline as Run).Text = dbLang.Text((inline as Run).Text, App.Current.Iso);
            }
        }
    }
}
