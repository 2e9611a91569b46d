using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A knowledge-base link given by its CED id: Click opens the CED address and sends the KB
    /// click ping.
    /// </summary>
    public class CedLink
    {
        public string KbClick { get; set; }
        public KbClickType Type { get; set; }

        public void Click()
        {
            new CedUrlClicked(CED.UrlForCed("kbclick", KbClick), Type, string.Empty).Display();
        }
    }
}
