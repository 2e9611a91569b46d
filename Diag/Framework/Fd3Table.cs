using System.Windows;

using Alvovio.Diag;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// A generic FlowDoc3 element table.
	/// </summary>
	public abstract class Fd3Table: FitTable
	{
		/// <summary>
		/// Called once on the first Loaded; subclasses build their columns and rows here.
		/// </summary>
		protected abstract void TableLoaded();

		public Fd3Table()
		{
			Loaded += Fd3Table_Loaded;
		}

		/// <summary>
		/// Handles the Loaded event.
		/// </summary>
		private void Fd3Table_Loaded(object sender, RoutedEventArgs e)
		{
			// Unhooked so the table body is built only once.
			Loaded -= Fd3Table_Loaded;
			TableLoaded();
		}
	}
}
