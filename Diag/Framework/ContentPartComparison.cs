namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// How two content parts compare when deciding whether to combine them.
	/// </summary>
	public enum ContentPartComparison
	{
		Identical,      // Identical in both combined and seperated files
		OldIsSuperior,  // old is superior
		NewIsSuperior,  // new is superior
		ShouldCombine,  // not exactly the same, but could be combined
		Incompatible    // oldfile and newfile overlap
	}
}
