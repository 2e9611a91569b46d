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
		// Other names callers use; SdFactory falls back to the first context a type was
		// registered under, and translation reads the report database only for Sdb/AlvovioDb.
		AlvovioDb, ApplicationText, CacheDb, Client, Default, EnUs, FullUseApp, Neutral, NoTranslation,
		Remediation, Server, SmrScanningProgress, TechnicalFact, This, Threat, Tools, Translation, Ui,
	}
}
