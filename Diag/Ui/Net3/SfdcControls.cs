using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A combo box as wide as its widest item, so the choice does not change its width.
    /// </summary>
    public class AutoWidthComboBox : ComboBox
    {
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            double width = 0;
            if (newValue != null)
            {
                foreach (var item in newValue)
                {
                    var text = new FormattedText(item == null ? "" : item.ToString(), System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground);
                    if (text.Width > width)
                        width = text.Width;
                }
            }
            MinWidth = width + 30;
        }
    }

    /// <summary>
    /// A text box that must be filled: it shows a red border while empty.
    /// </summary>
    public class RequiredFieldTextBox : TextBox
    {
        public RequiredFieldTextBox()
        {
            Loaded += (s, e) => UpdateBorder();
        }

        public bool IsEmpty { get { return string.IsNullOrWhiteSpace(Text); } }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateBorder();
        }

        private void UpdateBorder()
        {
            if (IsEmpty)
                BorderBrush = Brushes.Red;
            else
                ClearValue(BorderBrushProperty);
        }
    }

    /// <summary>
    /// A horizontal stack panel that draws a thin line between its children.
    /// </summary>
    public class SeparatedStackPanel : StackPanel
    {
        public SeparatedStackPanel()
        {
            Orientation = Orientation.Horizontal;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var pen = new Pen(Brushes.Gray, 1);
            for (int i = 1; i < InternalChildren.Count; i++)
            {
                var child = InternalChildren[i];
                var x = child.TranslatePoint(new Point(0, 0), this).X - 0.5;
                dc.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
            }
        }
    }
}
