using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Use this class to create a table that will be filtered out of the resulting table
	/// </summary>
	public class TableRowIf : TableRow
	{
        /// <summary>
        /// This property stores the condition that will be checked before the table will be rendered.
        /// The condition state will be evaluated before the render process.
        /// </summary>
		public IConditional Conditional { get; set; }

		public TableRowIf()
		{}
	}
}
