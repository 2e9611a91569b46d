using System.Collections.Generic;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Base class for all the file list
    /// script command views.
    /// </summary>
    public abstract class ViewFileList : ViewFiles
    {
        /// <summary>
        /// Groups starts empty, so callers can add to it without a null check.
        /// </summary>
        public ViewFileList()
        {
            Groups = new List<string>();
        }

        /// <summary>
        /// Returns or set optional strings that can be applied to extracted files
        /// </summary>
        public List<string> Groups { get; set; }
    }
}
