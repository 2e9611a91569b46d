/*
 * Defines the common shape of a browser cache handler: count its cache entries, flush them, and
 * point to the next handler through Next so handlers form a chain.
 */
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Base class for all the browser types
    /// </summary>
    internal abstract class BrowserBase
    {
        #region Abstract Methods
        public abstract long GetNumCacheEntries();
        public abstract long FlushCache();
        #endregion

        #region Properties
        protected PCTuneUpResultType OriginalCountType { get; set; }
        protected PCTuneUpResultType DeletedCountType { get; set; }
        public BrowserBase Next { get; set; }
        #endregion
    }
}
