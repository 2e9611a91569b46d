using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// The proactive-service review that the wizard's proactive scans (180-day and full) run for
    /// the endpoint product: it stores the review document, whose summary sections make the
    /// protection overview and whose detail sections (Display ConfigurationReview) complete the
    /// configuration review.
    /// </summary>
    public class RptProactiveService : PsReport2
    {
        protected override string SdPsDocFile { get { return "Alvovio.Diag.Products.Scripts.PsDoc_SEPC.xaml"; } }
        protected override string SdPsDocDll { get { return "Alvovio.exe"; } }
        protected override PsUiStrings UiStrings
        {
            get { return new PsUiStrings { NameInUiTab = "ProactiveServices_LT", ProductFullName = "SEPC_LT" }; }
        }
        public override string ShortName { get { return ForProduct; } }
    }
}
