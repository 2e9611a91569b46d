using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net4
{
    /// <summary>
    /// Result of building a Word document: the PsResult status and message, and the file written.
    /// </summary>
    public class PsWordDocResult : PsResult
    {
        public string File { get; set; }
    }
}
