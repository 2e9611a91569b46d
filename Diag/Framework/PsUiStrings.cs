/*
 * Holds product-specific UI text. Each of the four title properties is computed on every read, by
 * formatting a localized template key with ProductFullName through LtString.Format. Because of
 * this, the titles follow any later change to ProductFullName.
 */
namespace Alvovio.Diag.Framework
{
    public class PsUiStrings
    {
        public string NameInUiTab { get; set; }
        public string ProductFullName { get; set; }
        public string CrSelectTypeOfReports { get; set; }
        public string CrWordDocTitle
        {
            get { return LtString.Format("ConfigurationReviewForProduct_CoverPage_LT", ProductFullName); }
        }
        public string CrWordDocShortTitle
        {
            get { return LtString.Format("ConfigurationReviewForProduct_WithCustomer_LT", ProductFullName); }
        }
        public string PoWordDocTitle
        {
            get { return LtString.Format("ProtectionOverviewForProduct_CoverPage_LT", ProductFullName); }
        }
        public string PoWordDocShortTitle
        {
            get { return LtString.Format("ProtectionOverviewForProduct_WithCustomer_LT", ProductFullName); }
        }
    }
}
