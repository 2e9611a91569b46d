/*
 * Gives its data source's value as a string, or an empty string when no source is set.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Source")]
    public class Value
    {
        #region Properties

        public DataSource Source { get; set; }

        public override string ToString()
        {
            return Source != null ? Source.GetValue().ToString() : String.Empty;
        }
        #endregion Properties
    }
}
