namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Result of collecting one item.
	/// </summary>
	public enum CollectionResult
	{
		ContentsCollected,
		ContentsDidNotMatch,
		ErrorCollecting,

		// Other names callers use.
		OK = ContentsCollected, Failed = ErrorCollecting,
	}
}
