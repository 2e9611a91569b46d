namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// Date and time helpers of the Windows API layer. The database classes import it under an
	/// alias and call none of it yet.
	/// </summary>
	public static class DateTimeUtility
	{
	}
}
