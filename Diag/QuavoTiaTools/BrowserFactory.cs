/*
 * Builds one linked chain of browser cache handlers in the order Internet Explorer, Edge, Chrome,
 * Firefox, Safari, Opera, returning its head.
 */
namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Browser factory class to produce a chain of browser classes.
    /// </summary>
    internal static class BrowserFactory
    {
        public static BrowserBase GetBrowser()
        {
            // Built tail first, so each handler's Next already exists when it is set; Opera's Next
            // stays null to end the chain.
            BrowserOpera opera = new BrowserOpera();
            BrowserSafari safari = new BrowserSafari() { Next = opera };
            BrowserFirefox firefox = new BrowserFirefox() { Next = safari };
            BrowserGoogle google = new BrowserGoogle() { Next = firefox };
            BrowserEdge edge = new BrowserEdge() { Next = google };
            BrowserIE ie = new BrowserIE() { Next = edge };
            return ie;
        }
    }
}
