/*
 * Action button for a certificate test, tagged with the SymFA brand. Clicking it displays a
 * ProductTool loaded from VerisignUi3.dll.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public class VipAction : ActionButtonVM
    {
        protected override bool IsReportDisplayed
        {
            get { return true; }
        }

        public VipAction()
            : base("VerisignCertTest_LT", "VerisignCertTestDescription_LT")
        {
            this.Brand = ProductBrand.SymFA;
        }

        public override void Clicked(string arg)
        {
            // The argument is ignored, and the tool gets a null group.
            new ProductTool("VerisignCertTest_LT", "VerisignCertTestDescription_LT", "VerisignUi3.dll", "Alvovio.Diag.Products.TestCertUi3VM", null).Display();
        }
    }
}
