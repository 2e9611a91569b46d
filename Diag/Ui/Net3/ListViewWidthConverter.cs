using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Convert methods for a ListView, returning the list width minus the total width of all columns except the last one, but at least the given minimum.
	/// </summary>
	public class ListViewWidthConverter : IValueConverter
	{
		#region IValueConverter Members

		/// <param name="value">The ListView</param>
		/// <param name="parameter">The minimum width as int, or a factor of the list width ending with a percent sign (%)</param>
		public object Convert(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return null;

			ListView list = value as ListView;
			GridView gridView = list.View as GridView;

			int column = 0;
			// A whole number is the minimum width; any other parameter is taken as a percentage
			// string. Its last character is dropped and the rest is multiplied by the list width,
			// so "0.5%" with a width of 400 gives 200.
			if (parameter != null && !int.TryParse(parameter.ToString(), out column))
			{
				// attempt to extract double from string (without the % sign at the end)
				string param = parameter.ToString();
				double percentage = Double.Parse(param.Substring(0, param.Length - 1), System.Globalization.CultureInfo.InvariantCulture);
				return list.ActualWidth * percentage;
			}

			double width = 0;
			// Adds up every column but the last one. For example, with a width of 500, columns of
			// 100 and 150, and a minimum of 80, the result is 250.
			for (int i = 0; i < gridView.Columns.Count - 1; i++)
			{
				width += gridView.Columns[i].ActualWidth;
			}

			double newWidth = list.ActualWidth - width;

			if (newWidth > column)
				return newWidth;
			else
				return column;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion IValueConverter Members
	}
}
