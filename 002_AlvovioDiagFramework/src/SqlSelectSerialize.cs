using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// The select of a view's Sql in a form XmlSerializer writes with the view: the select text
	/// (values as literals) and the display hints the Sql carries.
	/// </summary>
	[Serializable]
	public class SqlSelectSerialize
	{
		public string Select;
		public List<string[]> FieldConverters;
		public List<string> FieldsNotDisplayed;
		public List<FieldDisplayType> FieldDisplayTypes;

		public SqlSelectSerialize()
		{
		}

		public SqlSelectSerialize(Sql sql)
		{
			Select = sql.ToString();
			FieldConverters = sql.FieldConverters;
			FieldsNotDisplayed = sql.FieldsNotDisplayed;
			FieldDisplayTypes = sql.FieldDisplayTypes;
		}
	}
}

namespace Alvovio.Diag.Framework.SqlGenerators
{
}
