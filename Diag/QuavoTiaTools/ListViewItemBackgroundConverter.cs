/*
 * Value converter that stripes ListView rows: the bound value must be a ListViewItem, and its
 * index is taken from the owning ListView's item container generator. Even indexes get light grey
 * (240, 240, 240) and odd ones white, so the first row is grey; ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
namespace Alvovio.Diag.QuavoTiaTools
{
    public sealed class ListViewItemBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = (ListViewItem)value;
            var itemsControl = ListView.ItemsControlFromItemContainer(item) as ListView;
            var index = itemsControl.ItemContainerGenerator.IndexFromContainer(item);
            if (index % 2 != 0)
            {
                return Brushes.White;
            }

            return new SolidColorBrush
            {
                Color = Color.FromRgb(240, 240, 240)
            };
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
