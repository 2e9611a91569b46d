/*
 * Reports a file name and exception text for an SmrWpp error, at JSON version 0.
 */
namespace Alvovio.Diag.Reporting
{
    public class SmrWppError : JsonPingVersion, ISmrWppError
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        public string File { get; set; }
        public string Exception { get; set; }
    }
}
