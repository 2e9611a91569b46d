/*
 * A percentage bar control that turns an integer Value into read-only display properties for its
 * XAML: a "%" label, a status brush picked against two thresholds, a column index, an alignment
 * and the remaining percentage. ValueChanged derives all five whenever Value changes.
 * ThresholdChanged refreshes only the brush. Both callbacks run through SetBrush, which reads the
 * current Value and thresholds. Until Value first changes from its default of 0, the derived
 * properties keep their registered defaults, so StatusBrush and DisplayValue start unset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class GaugeBar : UserControl
    {
        public GaugeBar()
        {
            InitializeComponent();
            // Binding the inner root to the control itself lets the XAML bind directly to Text,
            // DisplayValue, StatusBrush and the other properties, without an external DataContext.
            LayoutRoot.DataContext = this;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(GaugeBar));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(GaugeBar), new PropertyMetadata(0, ValueChanged));
        /// <summary>
        /// Example: Value 30 gives DisplayValue "30%", WhichColumn 2, Alignment Left and Value2 70.
        /// Value 60 gives "60%", column 1, Right and 40. The value is not clamped, so 120 would
        /// give Value2 -20.
        /// </summary>
        static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var b = d as GaugeBar;
            int value = (int)e.NewValue;

            b.SetValue(DisplayValuePropertyKey, value + "%");
            b.SetBrush();
            b.SetValue(WhichColumnPropertyKey, value >= 50 ? 1 : 2);
            b.SetValue(AlignmentPropertyKey, value >= 50 ? HorizontalAlignment.Right : HorizontalAlignment.Left);
            b.SetValue(Value2PropertyKey, 100 - value);
        }

        /// <summary>
        /// The error threshold is tested first. With the defaults 85 and 90, Value 92 gives
        /// "ColorErrorRed", 87 gives "ColorWarningYellow" and 50 gives "ColorOkGreen".
        /// TryFindResource yields null if a key is not found, leaving the brush empty.
        /// </summary>
        void SetBrush()
        {
            if (Value >= ErrorThreshold)
                SetValue(StatusBrushPropertyKey, TryFindResource("ColorErrorRed"));
            else
                if (Value >= WarningThreshold)
                    SetValue(StatusBrushPropertyKey, TryFindResource("ColorWarningYellow"));
                else
                    SetValue(StatusBrushPropertyKey, TryFindResource("ColorOkGreen"));
        }

        public int WarningThreshold
        {
            get { return (int)GetValue(WarningThresholdProperty); }
            set { SetValue(WarningThresholdProperty, value); }
        }
        public static readonly DependencyProperty WarningThresholdProperty =
            DependencyProperty.Register("WarningThreshold", typeof(int), typeof(GaugeBar), new PropertyMetadata(85, ThresholdChanged));

        public int ErrorThreshold
        {
            get { return (int)GetValue(ErrorThresholdProperty); }
            set { SetValue(ErrorThresholdProperty, value); }
        }
        public static readonly DependencyProperty ErrorThresholdProperty =
            DependencyProperty.Register("ErrorThreshold", typeof(int), typeof(GaugeBar), new PropertyMetadata(90, ThresholdChanged));

        /// <summary>
        /// A threshold change alters only the colour band, so only the brush is recomputed.
        /// </summary>
        static void ThresholdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var b = d as GaugeBar;
            if (b != null)
                b.SetBrush();
        }

        /// <summary>
        /// These read-only properties are written only through their private keys, in ValueChanged
        /// and SetBrush, so the XAML can bind to them but callers cannot set them.
        /// </summary>
        static readonly DependencyPropertyKey StatusBrushPropertyKey = DependencyProperty.RegisterReadOnly("StatusBrush", typeof(Brush), typeof(GaugeBar), new PropertyMetadata());
        static readonly DependencyPropertyKey DisplayValuePropertyKey = DependencyProperty.RegisterReadOnly("DisplayValue", typeof(string), typeof(GaugeBar), new PropertyMetadata());
        static readonly DependencyPropertyKey WhichColumnPropertyKey = DependencyProperty.RegisterReadOnly("WhichColumn", typeof(int), typeof(GaugeBar), new PropertyMetadata(2));
        static readonly DependencyPropertyKey Value2PropertyKey = DependencyProperty.RegisterReadOnly("Value2", typeof(int), typeof(GaugeBar), new PropertyMetadata(100));
        static readonly DependencyPropertyKey AlignmentPropertyKey = DependencyProperty.RegisterReadOnly("Alignment", typeof(HorizontalAlignment), typeof(GaugeBar), new PropertyMetadata());
    }
}
