/*
 * A document element for line breaks: ToString emits Number newlines, one by default. A Number of
 * zero or less gives an empty string.
 */
using System;
using System.Text;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class Linefeed : Element
    {
        #region Properties

        public int Number { get; set; }

        public Linefeed()
        {
            Number = 1;
        }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Number; i++)
            {
                sb.AppendLine();
            }
            return sb.ToString();
        }
        #endregion Methods
    }
}
