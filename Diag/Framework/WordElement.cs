using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Internal;
using Alvovio.Diag.Tables;
using Alvovio.Help.OfficeDoc;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// An xml element the contains an enumberable collection of table objects
    /// </summary>
    public abstract class WordElement : Node
    {
        /// <summary>
        /// This is the name of the content control to put the table into
        /// </summary>
        public string ContentControl { get; set; }

        public List<OfficeElement> Items { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected WordElement()
        {
            // Items starts empty so the list is never null after construction.
            Items = new List<OfficeElement>();
        }
    }
}
