using Alvovio.Diag;

namespace Alvovio.Diag
{
    /// <summary>
    /// A generic wrapper around the base records.
    /// </summary>
    public class RowBase
    {
        /// <summary>
        /// Has no members of its own.
        /// </summary>
        public RowBase() { }
    }
}
