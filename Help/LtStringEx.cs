using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	/// <summary>
	/// An LtString whose text takes inserts ({0}, {1} ...) from Args, plus translation helpers that
	/// open the program's language database when none is given.
	/// </summary>
	public class LtStringEx : LtString
	{
		public List<object> Args { get; set; }

		public LtStringEx() : base() { }

		public LtStringEx(string id) : base(id) { }

		/// <summary>
		/// An id with inserts, in the form DbLang fills in (LtString.Format).
		/// </summary>
		public LtStringEx(string id, params object[] parameters) : base(LtString.Format(id, parameters)) { }

		public override string Text
		{
			get { return (Args == null || Args.Count == 0) ? base.Text : string.Format(base.Text, Args.ToArray()); }
		}

		public static implicit operator LtStringEx(string s)
		{
			return new LtStringEx(s);
		}

		public static string Translate(string ltid)
		{
			return Translate(ltid, (string)null, null);
		}

		public static string Translate(string ltid, DbLang dbLang)
		{
			return Translate(ltid, null, dbLang);
		}

		public static string Translate(string ltid, string iso)
		{
			return Translate(ltid, iso, null);
		}

		/// <summary>
		/// A null iso means the UI's language; a null dbLang means the program's language database.
		/// </summary>
		public static string Translate(string ltid, string iso, DbLang dbLang)
		{
			iso = iso ?? SdFactory.Return<IUiProperties>().Iso;
			if (dbLang != null)
				return new LtString(ltid, iso, dbLang).Text;
			using (DbLang db = UiSdb.Current.OpenDbLang(TranslationContext.Local))
			{
				return new LtString(ltid, iso, db).Text;
			}
		}

		/// <summary>
		/// Through the language database of the given context, in the UI's language.
		/// </summary>
		public static string Translate(string ltid, TranslationContext context)
		{
			using (DbLang db = UiSdb.Current.OpenDbLang(context))
			{
				return Translate(ltid, null, db);
			}
		}

		/// <summary>
		/// True when the language database holds a text for ltid.
		/// </summary>
		public static bool CanTranslate(string ltid, string iso, DbLang dbLang)
		{
			string text = Translate(ltid, iso, dbLang);
			return !string.IsNullOrEmpty(text) && text != ltid;
		}
	}
}
