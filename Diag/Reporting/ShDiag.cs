namespace Alvovio.Diag.Reporting
{
    // Information about a diag run
    public class ShDiag : IShDiag
    {
        /// <summary>
        /// Has no version and no table mapping.
        /// </summary>
        public string Name { get; set; }
        public string Condition { get; set; }
        public string Details { get; set; }
    }
}
