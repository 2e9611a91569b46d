namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Which parts of a directory are collected.
	/// </summary>
	public enum CollectType
	{
		Dir,
		Subdirs,
		DirSubdirs,
		Recursive,

		// Other names callers use.
		SinglePath = Dir, DirCollectorAll = Recursive,
	}
}
