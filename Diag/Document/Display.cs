using System;

namespace Alvovio.Diag.Document
{
	[Flags]
	public enum Display
	{
		/// <summary>
		/// -1 sets every bit, so All matches any combination including later values.
		/// </summary>
		All                               = -1,
		NotDisplayed                      = 0,
		ConfigurationReview               = 1,
		ProtectionOverview                = 2,
		ConfigReviewAndProtectionOverview = ConfigurationReview | ProtectionOverview,
		BreakFix                          = 4,

		/// <summary>The proactive-service document shown on its page (SdPsFlowDoc).</summary>
		PreSales                          = 8,

		// Other names callers use: the detail (configuration review) document, the one the
		// configuration review saves, and the protection overview saved without asking.
		Detail = ConfigurationReview, SaveProWebExported2 = ConfigurationReview, WITHOUT_QUESTION = ProtectionOverview,
	}
}
