using System.Security.Authentication;

namespace Alvovio.Diag.Framework
{
	// the values are represented in the Certificate table of the db (Status column)
	public enum SigStatusType
	{
		/// <summary>
		/// Values are stored in the db, so existing numbers must not change.
		/// </summary>
		NotChecked        = 0,
		ErrorDuringCheck  = 1,
		NotPresent        = 2,
		Invalid           = 3,
		Valid             = 4,
		NotSupported      = 5,

		// Other names callers use.
		Signed = Valid, SIGTYPE_SIGNED = Valid, SIG_VALID = Valid,
		Unknown = NotChecked, Unchecked = NotChecked, Loading = NotChecked, SkippedFile = NotChecked,
		Error = ErrorDuringCheck,
	}
}
