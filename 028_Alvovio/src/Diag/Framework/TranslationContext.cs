namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Where translation strings are taken from.
	/// </summary>
	public enum TranslationContext
	{
		Local,	// Translation Strings from the product context 
		Sdb,	// Translation Strings from Alvovio context
		None,
	}
}
