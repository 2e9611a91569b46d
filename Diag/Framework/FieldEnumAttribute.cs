using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Declares a member of a table's Fields enum as a column: its type, its index and, for text,
	/// its size.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class FieldEnumAttribute : Attribute
	{
		public FieldType Type { get; private set; }
		public FieldIndex Index { get; private set; }
		public int Size { get; private set; }
		public FieldNull FieldNull { get; set; }

		public FieldEnumAttribute(FieldType type)
			: this(type, FieldIndex.None, 0)
		{
		}

		public FieldEnumAttribute(FieldType type, FieldIndex index)
			: this(type, index, 0)
		{
		}

		public FieldEnumAttribute(FieldType type, FieldIndex index, int size)
		{
			Type = type;
			Index = index;
			Size = size;
			FieldNull = FieldNull.Null;
		}

		/// <summary>
		/// The column type text for Create table.
		/// </summary>
		public string GetFieldTypeStr()
		{
			return Type.ToSqlType(Size);
		}
	}
}
