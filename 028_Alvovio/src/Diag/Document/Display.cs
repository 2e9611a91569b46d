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

		// Other names callers use.
		Detail = ConfigurationReview, ConfigReview = ConfigurationReview, SaveProWebExported = ConfigurationReview,
		PreSales = ProtectionOverview, SaveProWebExported2 = ConfigurationReview, WITHOUT_QUESTION = ProtectionOverview,
	}
}
