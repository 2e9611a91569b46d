using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A threat row's background from its status: light red for bad, light yellow for items to
    /// investigate, none otherwise.
    /// </summary>
    public class SMRUiScanBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SmrLpFileTbl.StatusType))
                return Brushes.Transparent;
            switch (((SmrLpFileTbl.StatusType)value).ToRptStatus())
            {
                case SdRptTbl.StatusType.Error: return new SolidColorBrush(Color.FromRgb(255, 228, 228));
                case SdRptTbl.StatusType.Warning: return new SolidColorBrush(Color.FromRgb(255, 248, 220));
                default: return Brushes.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The coloured edge of a threat row: red for bad, yellow for items to investigate, green for
    /// good, gray otherwise.
    /// </summary>
    public class SMRUiScanEndConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SmrLpFileTbl.StatusType))
                return Brushes.Gray;
            switch (((SmrLpFileTbl.StatusType)value).ToRptStatus())
            {
                case SdRptTbl.StatusType.Error: return Brushes.Red;
                case SdRptTbl.StatusType.Warning: return Brushes.Gold;
                case SdRptTbl.StatusType.Ok: return Brushes.Green;
                default: return Brushes.Gray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
