namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// What to keep when a size limit is exceeded: nothing, the head, or the tail.
	/// </summary>
	public enum SizeExceededAction
	{
		Discard,
		Head,
		Tail,

		// Other names callers use.
		Skip = Discard, Collect = Head,
	}
}
