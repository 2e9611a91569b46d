using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// The select of a view's Sql in a form XmlSerializer writes with the view: the select text,
	/// its values as the parameters @p0, @p1 ... in Parameters, and the display hints the Sql
	/// carries.
	/// </summary>
	[Serializable]
	public class SqlSelectSerialize
	{
		public string Select;
		/// <summary>The values of the select's parameters, in the order of their names.</summary>
		public List<object> Parameters;
		public List<string[]> FieldConverters;
		public List<string> FieldsNotDisplayed;
		public List<FieldDisplayType> FieldDisplayTypes;

		public SqlSelectSerialize()
		{
		}

		public SqlSelectSerialize(Sql sql)
		{
			var parameters = new List<KeyValuePair<string, FieldValue>>();
			Select = sql.SelectSql(parameters);
			Parameters = parameters.ConvertAll(p => p.Value.Value);
			FieldConverters = sql.FieldConverters;
			FieldsNotDisplayed = sql.FieldsNotDisplayed;
			FieldDisplayTypes = sql.FieldDisplayTypes;
		}
	}
}
