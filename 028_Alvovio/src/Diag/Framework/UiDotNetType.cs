namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Numbered by major version.
	/// </summary>
	public enum UiDotNetType
	{
		V2 = 2,
		V3 = 3,
	}
}
