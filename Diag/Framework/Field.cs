using System;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// One column of a table, named as "Table.Column" in SQL.
	/// </summary>
	public class Field
	{
		public string TableName { get; private set; }
		public string Name { get; private set; }
		/// <summary>The Fields enum member the column was declared with, or null.</summary>
		public Enum FieldEnum { get; private set; }
		/// <summary>
		/// Set for columns whose values are to be shown as their column type (e.g. numbers sorted
		/// as numbers) rather than as text.
		/// </summary>
		public bool IsDisplayTyped { get; private set; }
		/// <summary>
		/// Column name the field is selected under ("Table.Column AS NewName"), or null.
		/// </summary>
		public string NewName { get; set; }

		public Field(string tableName, Enum field)
		{
			TableName = tableName;
			Name = field.ToString();
			FieldEnum = field;
		}

		public Field(string tableName, string name)
		{
			TableName = tableName;
			Name = name;
		}

		public Field(Field field, bool isDisplayTyped)
		{
			TableName = field.TableName;
			Name = field.Name;
			FieldEnum = field.FieldEnum;
			IsDisplayTyped = isDisplayTyped;
		}

		/// <summary>
		/// The declared column attribute, or null when the field has none.
		/// </summary>
		public FieldEnumAttribute Attribute
		{
			get
			{
				if (FieldEnum == null) { return null; }
				var members = FieldEnum.GetType().GetMember(FieldEnum.ToString());
				if (members.Length == 0) { return null; }
				var attrs = members[0].GetCustomAttributes(typeof(FieldEnumAttribute), false);
				return attrs.Length == 0 ? null : (FieldEnumAttribute)attrs[0];
			}
		}

		/// <summary>
		/// The CLR type of the column for display, or null when it is shown as text.
		/// </summary>
		public Type GetDisplayType()
		{
			if (!IsDisplayTyped) { return null; }
			var attr = Attribute;
			return attr == null ? null : attr.Type.ToCSharpType();
		}

		/// <summary>
		/// True for a translation id: a name ending _LT, _LTH or _LTHD.
		/// </summary>
		public static bool IsEitherLT_x(string name)
		{
			return name != null && (name.EndsWith("_LT") || name.EndsWith("_LTH") || name.EndsWith("_LTHD"));
		}

		/// <summary>
		/// True for a column whose header only is translated (_LTH); its cells are data.
		/// </summary>
		public static bool IsLT_Header(string name)
		{
			return name != null && name.EndsWith("_LTH");
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(TableName) ? Name : TableName + "." + Name;
		}
	}
}
