namespace Alvovio.Diag
{
    /// <summary>
    /// This wrapper class is meant for the case where the write row
    /// is comprised of multiple rows internally.
    /// </summary>
    public class RowMultiple
    {
        /// <summary>
        /// Has no members of its own.
        /// </summary>
        public RowMultiple() { }
    }
}
