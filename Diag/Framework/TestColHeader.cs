using Alvovio.Diag.Database;
using Alvovio.Diag.Framework.UI;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	public class TestColHeader
	{
		public LtString	Title	{ get; set; }
		public int		Width	{ get; set; }

		public TestColHeader()
		{
		}

		/// <summary>
		/// Width 0: the column takes the width its cells need.
		/// </summary>
		public TestColHeader(string title) : this(title, 0)
		{
		}

		/// <summary>
		/// The column's header text id is the table field's name.
		/// </summary>
		public TestColHeader(Field field) : this(field.Name, 0)
		{
		}

		public TestColHeader(string title, int width)
		{
			Title	= new LtString(title);
			Width	= width;
		}
	
		/// <summary>
		/// The title must be set before translating; the empty constructor leaves it null.
		/// </summary>
		public void Translate(DbLang dbLang, string isoLang)
		{
			Title.SetTranslation(isoLang, dbLang, DbLang.Ignore.Default);
		}
	}
}
