using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// The language databases the UI translates with: the program's own (beside the exe) or the
	/// one inside the report database.
	/// </summary>
	public class UiSdb
	{
		public static UiSdb Current { get; } = new UiSdb();

		/// <summary>
		/// True while no report database is open.
		/// </summary>
		public bool IsNull { get { return UserSdb.Current.Sdb == null; } }

		public DbLang OpenDbLang(TranslationContext context = TranslationContext.Local)
		{
			if (context == TranslationContext.Sdb || context == TranslationContext.AlvovioDb)
				return UserSdb.Current.Sdb.OpenDbLang();
			return new DbLang(Path.Combine(SymHelpProperties.Current.ExecutionDir, App.Current.LangDbFileName), new ObjectName(this));
		}
	}
}
