/*
 * Result codes: HasNotRun is 0, the rest powers of two from NotApplicable (1) to High (64);
 * aliases share values.
 */
namespace Alvovio.Diag.Document
{
	public enum Status
	{
		HasNotRun     = 0,
		NotApplicable = 1,
		Information   = 2,
		Ok            = 4,
		NoData        = 8,
		Low           = 16,
		Medium        = 32,
		High          = 64,

		// Other names callers use.
		OK = Ok, NoDataFound = NoData, Ignored = NotApplicable, Skip = NotApplicable,
		Unknown = HasNotRun, UnknownAndHealthy = Information,
	}
}
