/*
 * Maps an autofix result type to a Color for one-way WPF bindings, reading the colors from a
 * shared resource dictionary that is loaded once for the class.
 */
using Alvovio.Diag.Products;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace NAT.Resources
{
    class AutofixResultToColorStatusConverter: IValueConverter
    {
        /// <summary>
        /// Because the field is static, the XAML dictionary is loaded when the type is first used
        /// and is shared by every converter instance.
        /// </summary>
        private static ResourceDictionary resourceDict = new ResourceDictionary()
        {
            Source = new Uri("/Alvovio;component/Resources/NorthStarUi.xaml", UriKind.RelativeOrAbsolute)
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an unboxing cast, so value must be a boxed AutofixResult.Type; any other
            // input throws.
            Alvovio.Diag.Reporting.AutofixResult.Type myType = (Alvovio.Diag.Reporting.AutofixResult.Type)value;

            switch (myType)
            {
                case Alvovio.Diag.Reporting.AutofixResult.Type.SUCCESS:
                    // The brush's Color is returned rather than the brush itself, so the bound
                    // property must accept a Color.
                    return (resourceDict["ColorOkGreen"] as System.Windows.Media.SolidColorBrush).Color;
                case Alvovio.Diag.Reporting.AutofixResult.Type.FAIL:
                    return (resourceDict["ColorErrorRed"] as System.Windows.Media.SolidColorBrush).Color;
            }
            
            // Result types other than SUCCESS and FAIL yield null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that use this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
