using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Run whose text is a localization key; it is translated again whenever the key, the
    /// dictionary or the language changes.
    /// </summary>
    public class RunLt : Run
    {
        /// <summary>
        /// The source dictionary. Local dictionary, issue/support. Sdb is the sdb_lang.tdb4
        /// </summary>
        private FlowDoc3.LocalizeType _LocalizeFrom;

        private string _LtText;

        /// <summary>
        /// Set the dictionary to be used to localize the text.
        /// </summary>
        public FlowDoc3.LocalizeType LocalizeFrom
        {
            get { return _LocalizeFrom; }
            set 
            { 
                _LocalizeFrom = value;
                // Translate it now.
                current_translation = "";
                Translate();
            }
        }

        // The last translation. put this here to force it to be done at least once.
        private string current_translation = "";

        /// <summary>
        /// An empty constructor. It will localize the text from the sbd_lang.tdb4.
        /// </summary>
        public RunLt()
        {
            // Setting this already calls Translate, while LtText is still null.
            LocalizeFrom = FlowDoc3.LocalizeType.Sdb;

            // Upon the load of this run, localize the text using language file.
            Loaded += new RoutedEventHandler(RunLt_Loaded);
        }

        /// <summary>
        /// The text key to find the right text.
        /// </summary>
        public string LtText
        {
            get { return _LtText; }
            set 
            { 
                _LtText = value;
                // Translate it now.
                current_translation = "";
                Translate();
            }
        }

        /// <summary>
        /// A constructor to localize ltText from sdb_lang.tdb4.
        /// </summary>
        /// <param name="ltText"></param>
        public RunLt(string ltText)
            : this()
        {
            LtText = ltText;
        }

        void RunLt_Loaded(object sender, RoutedEventArgs e)
        {
            // Text written in markup becomes the key on load unless a key was already set.
            if (LtText == null)            
            {
                if (Text != null) // Do this to allow loading in XAML files.
                    LtText = Text;
            }
        }

        private void Translate()
        {
            // Translation is skipped when the text was last translated for the current language.
            if (App.Current.Iso != current_translation)
            {
                // Set to empty string if the ltText as been set to null.
                string ltText = LtText ?? "";

                string localizedText = ltText;
                // An empty key leaves the text empty and does not record a language, so it is
                // tried again next time.
                if (!string.IsNullOrEmpty(ltText))
                {
                    // Get the text from the language dictionary.
                    TranslationContext translationContext = (LocalizeFrom == FlowDoc3.LocalizeType.Local) ? TranslationContext.Local : TranslationContext.Sdb;
                    using (DbLang dbLang = App.Current.OpenDbLang(translationContext))
                    {
                        current_translation = App.Current.Iso;
                        localizedText = dbLang.Text(ltText, current_translation);
                    }
                }

                Text = localizedText;
            }
        }
    }
}
