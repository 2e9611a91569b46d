using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Binds a property of a TableRow class to a column of its table. An enum property may name a
	/// second column, which then holds the enum's name next to its number.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class FieldPropertyAttribute : Attribute
	{
		public Type TableType { get; private set; }
		/// <summary>Column name (the Fields enum member's name).</summary>
		public string FieldName { get; private set; }
		/// <summary>Column for the text form of an enum value, or null.</summary>
		public string TextFieldName { get; private set; }
		/// <summary>
		/// The property is read and written only on a database of at least this version.
		/// </summary>
		public string MinDbVersion { get; set; }

		public FieldPropertyAttribute(Type tableType, object field)
			: this(tableType, field, null)
		{
		}

		public FieldPropertyAttribute(Type tableType, object field, object textField)
		{
			TableType = tableType;
			FieldName = field.ToString();
			TextFieldName = textField == null ? null : textField.ToString();
		}
	}
}
