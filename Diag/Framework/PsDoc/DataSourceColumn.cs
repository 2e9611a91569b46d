using System;
using Alvovio.Diag;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework.PsDoc
{
    /// <summary>
    /// A column in the grid
    /// </summary>
    public sealed class DataSourceColumn : SpanBase
    {
        // Explicit translation setting for the cells of this column, if any
        Translate? _TranslateCellsInColumn;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DataSourceColumn() { }
        /// <summary>
        /// Creates a DataSourceColumn with a given translate
        /// </summary>
        /// <param name="translate">if SdLt translation (Translate.Yes) or white space normalization (Translate.No) should be employed</param>
        public DataSourceColumn(string text, Translate translate = Translate.Yes)
        {
            Text = text;
            // Sets the translation for the header text only; the cells have their own setting,
            // TranslateCellsInColumn.
            Translate = translate;
        }
        /// <summary>
        /// if the output filter needs to translate cells in this column
        /// </summary>
        public Translate TranslateCellsInColumn
        {
            get
            {
                // An explicit setting always wins over the suffix rule.
                if (_TranslateCellsInColumn.HasValue) return _TranslateCellsInColumn.Value;
                return DetectDefaultCellTranslation();
            }

            set
            {
                _TranslateCellsInColumn = value;
            }
        }

        // For backwards compatibility, if the LTHD suffix is present, but no overriden
        // TranslateCellsInColumn, then translate:
        private Translate DetectDefaultCellTranslation()
        {
            // A null Text counts as empty, so such a column is not translated.
            if ((Text ?? "").EndsWith("_LTHD")) return Translate.Yes;
            return Translate.No;
        }
    }
}
