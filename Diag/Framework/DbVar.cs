using System;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Named values of a report database, kept as SdVar rows of type SdVar.
	/// </summary>
	public class DbVar
	{
		readonly Db _Db;

		/// <summary>
		/// The named values of one database, for Set without passing it each time.
		/// </summary>
		public DbVar(Db db)
		{
			_Db = db;
		}

		public void Set<T>(string name, T value, ObjectName source = null)
		{
			Set(_Db, name, value, source);
		}

		/// <summary>
		/// The value of name; throws FieldNotFound when there is none.
		/// </summary>
		public static T Get<T>(Db db, string name)
		{
			return SdVar.Get<T>(db, name, SdVarTbl.VarType.SdVar);
		}

		/// <summary>
		/// The value of name, or defaultValue when there is none or it cannot be read as T.
		/// </summary>
		public static T Get<T>(Db db, string name, T defaultValue)
		{
			return SdVar.Get<T>(db, name, SdVarTbl.VarType.SdVar, defaultValue);
		}

		/// <summary>
		/// Sets name to value, adding the row or updating the one there is.
		/// </summary>
		public static void Set<T>(Db db, string name, T value, ObjectName source = null)
		{
			new SdVar
			{
				Name = name,
				Value = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture),
				VarType = SdVarTbl.VarType.SdVar,
				Source = source == null ? null : source.Name,
			}.Save(db);
		}
	}
}
