using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// A typed value bound as a SQL parameter by Sql; the Help.FieldValue the Db's commands take.
	/// </summary>
	public class FieldValue : Help.FieldValue
	{
		public FieldValue(bool value) : base(value) { }
		public FieldValue(DateTime value) : base(value) { }
		public FieldValue(int value) : base(value) { }
		public FieldValue(long value) : base(value) { }
		public FieldValue(string value) : base(value) { }
		public FieldValue(byte[] value) : base(value) { }

		/// <summary>
		/// The flag says whether the value is written quoted into the SQL text; values are bound
		/// as parameters, so it has no effect.
		/// </summary>
		public FieldValue(int value, bool isQuoted) : base(value) { }
		public FieldValue(DateTime value, bool isQuoted) : base(value) { }
		public FieldValue(byte[] value, bool isQuoted) : base(value) { }

		/// <summary>
		/// The parameter value for any value a caller passes: enums as their number, ObjectName as
		/// its name, other types as text.
		/// </summary>
		public static FieldValue From(object value)
		{
			if (value == null || value is DBNull) { return new FieldValue((string)null); }
			var fv = value as FieldValue;
			if (fv != null) { return fv; }
			if (value is Enum) { return new FieldValue(Convert.ToInt32(value)); }
			if (value is int) { return new FieldValue((int)value); }
			if (value is short || value is byte || value is sbyte || value is ushort) { return new FieldValue(Convert.ToInt32(value)); }
			if (value is long) { return new FieldValue((long)value); }
			if (value is uint) { return new FieldValue((long)(uint)value); }
			if (value is ulong) { return new FieldValue(unchecked((long)(ulong)value)); }
			if (value is bool) { return new FieldValue((bool)value); }
			if (value is DateTime) { return new FieldValue((DateTime)value); }
			if (value is byte[]) { return new FieldValue((byte[])value); }
			var name = value as ObjectName;
			if (name != null) { return new FieldValue(name.Name); }
			return new FieldValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
