namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Numbered by major version.
	/// </summary>
	public enum UiDotNetType
	{
		V2 = 2,
		V3 = 3,
		/// <summary>
		/// Both UIs (V2 + V3).
		/// </summary>
		Both = V2 + V3,
	}
}
