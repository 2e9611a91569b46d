/*
 * Value converter that turns a size value into display text through CtuHelper.GetSizeString;
 * ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools.Ctu;
namespace Alvovio.Diag.QuavoTiaTools
{
    public sealed class SizeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed long: unboxing an int or any other numeric type throws
            // InvalidCastException.
            return CtuHelper.GetSizeString((long)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
