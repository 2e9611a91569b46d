using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Tools menu entry that opens the WSS server connection test, a product tool whose UI comes
    /// from its own assembly in the execution directory (as VipAction's certificate test does).
    /// </summary>
    public class WssServerAction : ActionButtonVM
    {
        protected override bool IsReportDisplayed
        {
            get { return true; }
        }

        public WssServerAction()
            : base("WssServerConnectionTest_LT", "WssServerConnectionTestDescription_LT")
        {
        }

        public override void Clicked(string arg)
        {
            new ProductTool("WssServerConnectionTest_LT", "WssServerConnectionTestDescription_LT", "WssUi3.dll", "Alvovio.Diag.Products.WssServerConnectionTestUi3VM", null).Display();
        }
    }
}
