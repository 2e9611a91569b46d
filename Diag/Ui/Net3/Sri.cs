using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Shared converter instances that XAML reaches by x:Static.
	/// </summary>
	public static class Sri
	{
		public static readonly IValueConverter RptStatusImageCvt = new RptStatusImageConverter();

		/// <summary>
		/// An SdRptTbl.StatusType to its 32 status icon (ConvertStatusToIcon).
		/// </summary>
		class RptStatusImageConverter : IValueConverter
		{
			public object Convert(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
			{
				if (!(value is SdRptTbl.StatusType))
					return null;
				string uri = ConvertStatusToIcon.Convert((SdRptTbl.StatusType)value);
				return string.IsNullOrEmpty(uri) ? null : new BitmapImage(new Uri(uri, UriKind.Relative));
			}

			public object ConvertBack(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}
	}
}
