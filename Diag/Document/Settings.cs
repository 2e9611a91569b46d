using System.Collections.Generic;
using System.Linq;

namespace Alvovio.Diag.Document
{
    /// <summary>
    /// What a formatter (Word, flow document) needs while it walks a document: the display and
    /// output it writes for, the document, the styles in force and the table-of-contents position.
    /// A copy (for a child element) starts at the same level and styles; the ordinal is one
    /// counter shared by all copies, so numbers stay unique across the whole document.
    /// </summary>
    public class Settings
    {
        const int FirstOrdinal = 1;

        class Counter { public int Value = FirstOrdinal; }

        readonly Counter _TocOrdinal;

        public Settings(Display display, Output output, SdDoc sdDoc)
        {
            Display = display;
            Output = output;
            SdDoc = sdDoc;
            Styles = new Stack<Style>();
            _TocOrdinal = new Counter();
        }

        public Settings(Settings settings)
        {
            Display = settings.Display;
            Output = settings.Output;
            SdDoc = settings.SdDoc;
            Styles = new Stack<Style>(settings.Styles.Reverse());
            TocLevel = settings.TocLevel;
            _TocOrdinal = settings._TocOrdinal;
        }

        public Display Display { get; set; }
        public Output Output { get; set; }
        public SdDoc SdDoc { get; set; }
        public Stack<Style> Styles { get; private set; }

        /// <summary>Nesting depth in the table of contents; 0 at the top.</summary>
        public int TocLevel { get; private set; }

        /// <summary>The number of the next entry, as the text a bookmark shows.</summary>
        public string TocOrdinal { get { return _TocOrdinal.Value.ToString(); } }

        public void IncrementTocLevel()
        {
            TocLevel++;
        }

        public void IncrementTocOrdinal()
        {
            _TocOrdinal.Value++;
        }

        public void ResetToc()
        {
            TocLevel = 0;
            _TocOrdinal.Value = FirstOrdinal;
        }
    }
}
