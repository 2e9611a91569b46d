/*
 * WPF multi-binding converter that stripes grid rows: values[0] is the row item and values[1] is
 * the ObservableCollection holding it, and the item's position in that collection picks the
 * background. Only CtuCleanupSummaryItem and CtuStartupDisplayItem are looked up, and ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools.Ctu;
namespace Alvovio.Diag.QuavoTiaTools
{
    public class GridRowBackgroundColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index = -1;
            var type = values[0].GetType();
            if (type == typeof(CtuCleanupSummaryItem))
            {
                index = ((ObservableCollection<CtuCleanupSummaryItem>)values[1]).IndexOf((CtuCleanupSummaryItem)values[0]);
            }
            else if (type == typeof(CtuStartupDisplayItem))
            {
                index = ((ObservableCollection<CtuStartupDisplayItem>)values[1]).IndexOf((CtuStartupDisplayItem)values[0]);
            }
            // Even positions get light grey and odd ones white, so index 0 is grey and 1 is white;
            // an item of another type, or one not found, keeps -1, and -1 % 2 is -1, so it gets
            // white.
            if (index % 2 != 0)
            {
                return Brushes.White;
            }
            return new SolidColorBrush
            {
                Color = Color.FromRgb(240, 240, 240)
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
