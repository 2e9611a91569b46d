using Alvovio.Diag.Cache;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Used as a the base class for views that display data about a single file
    /// </summary>
    public abstract class ViewSingleFile : ViewFiles
    {
        /// <summary>
        /// The default accepts every file. Subclasses narrow the match.
        /// </summary>
        public virtual bool Matches(AutofillCache<long, IFileInfo> file_infos, long uid)
        {
            return true;
        }
        
        /// <summary>
        /// Identifier for the Target File
        /// </summary>
        public long FileId { get; set; }
    }
}
