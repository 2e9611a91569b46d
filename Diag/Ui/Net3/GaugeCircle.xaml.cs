/*
 * A ring gauge control whose XAML draws an arc for a fraction Value between 0 and 1, with the
 * percentage as text in the middle. Value is coerced on the way in. Any change to Value,
 * CircleSize, CircleThickness, ValueOffset or ValueFontSize calls Recalculate. Recalculate
 * rewrites every private read-only output property (brush, text, font size, offsets, arc radius,
 * chord) from the current inputs. The constructor runs Recalculate once so the outputs are set
 * before any input changes. Clicking the grid runs the bound Command if it can execute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Shows a circle (like a pie chart) with a percentage in the center
    /// </summary>
    public partial class GaugeCircle : UserControl
    {
        public GaugeCircle()
        {
            InitializeComponent();
            // Pointing the root's DataContext at the control lets the XAML bind to the output
            // properties such as ValueText and ChordLength.
            LayoutRoot.DataContext = this;

            // Property-changed callbacks do not fire for default values, so without this call the
            // outputs would stay at their registered defaults.
            Recalculate();
        }


        #region Public support ----------------------------------------------------

        #region Public dependency properties

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(GaugeCircle));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(GaugeCircle));                        

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(GaugeCircle), 
            new PropertyMetadata(null, PropertyChanged, CoerceValue));

        /// <summary>
        /// Non-null values are passed through Constrain with bounds 0 and 1. A value that cannot be
        /// cast to double? makes the catch return null, which the display shows as "?".
        /// </summary>
        static object CoerceValue(DependencyObject d, object baseValue)
        {
            try
            {
                double? result = (double?)baseValue;

                if (result != null)
                    result = ((double)result).Constrain(0, 1);

                return result;
            }
            catch
            {
                return null;
            }
        }

        public double CircleSize
        {
            get { return (double)GetValue(CircleSizeProperty); }
            set { SetValue(CircleSizeProperty, value); }
        }
        public static readonly DependencyProperty CircleSizeProperty =
            DependencyProperty.Register("CircleSize", typeof(double), typeof(GaugeCircle), new PropertyMetadata(100.0, PropertyChanged));

        public double CircleThickness
        {
            get { return (double)GetValue(CircleThicknessProperty); }
            set { SetValue(CircleThicknessProperty, value); }
        }
        public static readonly DependencyProperty CircleThicknessProperty =
            DependencyProperty.Register("CircleThickness", typeof(double), typeof(GaugeCircle), new PropertyMetadata(10.0, PropertyChanged));

        public double ValueOffset
        {
            get { return (double)GetValue(ValueOffsetProperty); }
            set { SetValue(ValueOffsetProperty, value); }
        }
        public static readonly DependencyProperty ValueOffsetProperty =
            DependencyProperty.Register("ValueOffset", typeof(double), typeof(GaugeCircle), new PropertyMetadata(PropertyChanged));

        public double ValueFontSize
        {
            get { return (double)GetValue(ValueFontSizeProperty); }
            set { SetValue(ValueFontSizeProperty, value); }
        }
        public static readonly DependencyProperty ValueFontSizeProperty =
            DependencyProperty.Register("ValueFontSize", typeof(double), typeof(GaugeCircle), new PropertyMetadata(PropertyChanged));

        #endregion
        #endregion


        #region Calculation -----------------------------------------------------

        /// <summary>
        /// This callback is shared by Value and the geometry properties; any of them changing
        /// triggers a full recompute.
        /// </summary>
        static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GaugeCircle).Recalculate();
        }

        #region Calculated properties (output of calculations)

        #region StatusBrush
        static readonly DependencyPropertyKey StatusBrushPropertyKey = DependencyProperty.RegisterReadOnly("StatusBrush", typeof(Brush), typeof(GaugeCircle), new PropertyMetadata());
        Brush StatusBrush { set { SetValue(StatusBrushPropertyKey, value); } }
        #endregion

        #region Offset
        static readonly DependencyPropertyKey OffsetPropertyKey = DependencyProperty.RegisterReadOnly("Offset", typeof(Thickness), typeof(GaugeCircle), new PropertyMetadata());
        Thickness Offset { set { SetValue(OffsetPropertyKey, value); } }
        #endregion

        #region ChordLength
        static readonly DependencyPropertyKey ChordLengthPropertyKey = DependencyProperty.RegisterReadOnly("ChordLength", typeof(Point), typeof(GaugeCircle), new PropertyMetadata());
        Point ChordLength { set { SetValue(ChordLengthPropertyKey, value); } }
        #endregion

        #region PathRadius
        static readonly DependencyPropertyKey PathRadiusPropertyKey = DependencyProperty.RegisterReadOnly("PathRadius", typeof(Size), typeof(GaugeCircle), new PropertyMetadata());
        Size PathRadius { set { SetValue(PathRadiusPropertyKey, value); } }
        #endregion

        #region ValueTextOffset
        static readonly DependencyPropertyKey ValueTextOffsetPropertyKey = DependencyProperty.RegisterReadOnly("ValueTextOffset", typeof(Thickness), typeof(GaugeCircle), new PropertyMetadata());
        Thickness ValueTextOffset { set { SetValue(ValueTextOffsetPropertyKey, value); } }
        #endregion

        #region ValueTextFontSize
        static readonly DependencyPropertyKey ValueTextFontSizePropertyKey = DependencyProperty.RegisterReadOnly("ValueTextFontSize", typeof(double), typeof(GaugeCircle), new PropertyMetadata(10.0));
        double ValueTextFontSize { set { SetValue(ValueTextFontSizePropertyKey, value); } }
        #endregion

        #region ValueText
        static readonly DependencyPropertyKey ValueTextPropertyKey = DependencyProperty.RegisterReadOnly("ValueText", typeof(string), typeof(GaugeCircle), new PropertyMetadata());
        string ValueText { set { SetValue(ValueTextPropertyKey, value); } }
        #endregion

        #region IsLessThan50Percent
        static readonly DependencyPropertyKey IsLessThan50PercentPropertyKey = DependencyProperty.RegisterReadOnly("IsLessThan50Percent", typeof(bool), typeof(GaugeCircle), new PropertyMetadata());
        /// <summary>
        /// Setting this property writes both flags as opposites, so IsMoreThan50Percent has no
        /// setter of its own and cannot drift out of step.
        /// </summary>
        bool IsLessThan50Percent { set { SetValue(IsLessThan50PercentPropertyKey, value); SetValue(IsMoreThan50PercentPropertyKey, !value); } }
        #endregion

        #region IsMoreThan50Percent
        static readonly DependencyPropertyKey IsMoreThan50PercentPropertyKey = DependencyProperty.RegisterReadOnly("IsMoreThan50Percent", typeof(bool), typeof(GaugeCircle), new PropertyMetadata());
        #endregion                                

        #endregion

        /// <summary>
        /// Recalculate everything because one of our inputs changed.
        /// </summary>
        private void Recalculate()
        {
            // A null Value is drawn as an empty gauge (0), but ValueText below still shows "?" for
            // it.
            double value = Value ?? 0.0;
            // Example: Value 0.876 gives value100 88, which selects the yellow brush. 0.9 or above
            // is green, and below 0.5 is red.
            int value100 = (int)Math.Round(value * 100);

            if (value100 >= 90)
                SetValue(StatusBrushPropertyKey, TryFindResource("ColorOkGreen"));
            else
                if (value100 >= 50)
                    SetValue(StatusBrushPropertyKey, TryFindResource("ColorWarningYellow"));
                else
                    SetValue(StatusBrushPropertyKey, TryFindResource("ColorErrorRed"));

            double innerCircleSize = CircleSize - 2.0 * CircleThickness;

            ValueText = Value == null ? "?" : value100.ToString();
            // With the defaults (CircleSize 100, CircleThickness 10), innerCircleSize is 80. That
            // gives a font size of 50, or about 33.3 once the text reaches three digits at 100,
            // plus a bottom margin of about 5.33.
            ValueTextFontSize = innerCircleSize / 1.6 * (value100 < 100 ? 1.0 : 2.0 / 3);
            ValueTextOffset = new Thickness(0, 0, 0, innerCircleSize / 15);

            // This is the diameter of the circle through the middle of the stroke. The defaults
            // give 90, so the arc radius is 45.
            double innerRadius = (CircleSize - CircleThickness);
            PathRadius = new Size(innerRadius * 0.5, innerRadius * 0.5);

            // Half the swept angle: the full arc covers 2·theta, that is 2π·value. A chord
            // spanning that arc on a circle of diameter innerRadius is innerRadius·sin(theta).
            double theta = Math.PI * value;

            // Worked example with the defaults and value 0.25: theta is π/4 and sin is about
            // 0.7071, so chord is about 63.64. The sine is first bounded to 0.000001..0.999999 by
            // Constrain.
            double chord = innerRadius * Math.Sin(theta).Constrain(0.000001, 0.999999);

            // For value 0.25: (100 + 90·0.7071) / 2 ≈ 81.82. This result becomes the top component
            // of Offset.
            double lastX = (CircleSize + innerRadius * Math.Cos(theta)) * 0.5;

            // For value 0.25: (100 − 63.64) / 2 ≈ 18.18. This centres the chord horizontally and
            // becomes the left component of Offset.
            double firstX = (CircleSize - chord) * 0.5;

            Offset = new Thickness(firstX, lastX, 0, 0);
            ChordLength = new Point(chord, 0);
            IsLessThan50Percent = value < 0.5;
        }
        #endregion


        /// <summary>
        /// Perform the command. The Command is a DependencyProperty so that either the XAML or the code behind can set it
        /// </summary>
        private void Grid_Click(object sender, MouseButtonEventArgs e)
        {
            // The command is read once into a local and is always called with a null parameter. If
            // none is set, or CanExecute is false, a click does nothing.
            ICommand cmd = Command;
            if (cmd != null && cmd.CanExecute(null))
                cmd.Execute(null);
        }
    }
}
