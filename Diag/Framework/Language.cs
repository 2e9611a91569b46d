/*
 * Appends, tests and strips the suffixes "_LT", "_LTH" or "_LTHD", chosen by the Type enum, and
 * declares marker attributes for localization.
 */
using System;


namespace Alvovio.Diag.Framework
{
	[TESTED]
	public static class Language
	{
		/// <summary>
		/// Base is the same value as LT, so it gives the "_LT" suffix.
		/// </summary>
		public enum Type { LT, LTH, LTHD, Base = LT }

		[TESTED]
		public static string Append(Enum value) { return Append(value.ToString(), Type.LT); }
		[TESTED]
		public static string Append(Enum value, Type type) { return Append(value.ToString(), type); }

		[TESTED]
		public static string Append(string text) { return Append(text, Type.LT); }
		public static string AppendLT(this string text) { return Append(text, Type.LT); }
		[TESTED]
		public static string Append(string text, Type type) { return text + AppendStr(type); }
		public static bool IsTextType(string text, Type type) { return text.EndsWith(AppendStr(type)); }

		public static bool IsLtString(this string text)
		{
			// This is true for any of the three suffixes, because every check is an exact ending
			// test.
			return text.EndsWith(_LT) || text.EndsWith(_LTH) || text.EndsWith(_LTHD);
		}

		[TESTED]
		public static string Strip(string text, Type type)
		{
			// Null or empty text is returned unchanged.
			if (string.IsNullOrEmpty(text))
				return text;

			var tail = AppendStr(type);
			// Example: Strip("Name_LTH", Type.LTH) gives "Name". Strip("Name_LTH", Type.LT)
			// returns the text unchanged, because it does not end with "_LT".
			if (text.EndsWith(tail))
				return text.Substring(0, text.Length - tail.Length);
			return text;
		}

		private const string _LT = "_LT";
		private const string _LTH = "_LTH";
		private const string _LTHD = "_LTHD";
		private static string AppendStr(Type type)
		{
			switch (type)
			{
				case Type.LT: return _LT;
				case Type.LTH: return _LTH;
				case Type.LTHD: return _LTHD;
				// Type values outside the three cases get an empty suffix, so Append adds nothing
				// and Strip returns the text unchanged.
				default: return string.Empty;
			}
		}

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
		public class LocalizeAttribute : Attribute { }

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
		public class NonLocalize : Attribute { }

		[AttributeUsage(AttributeTargets.Property)]
		public class LocalizeFromCollected : LocalizeAttribute { }
	}
}
