using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public enum IconSize
    {
        Size16,
        Size32,
        Size48
    }

    /// <summary>
    /// A text block whose Text is a text id, shown translated into the display language (from
    /// the language database of Context) and translated again when the language changes.
    /// </summary>
    public class LtTextBlock : TextBlock
    {
        public static new readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LtTextBlock), new PropertyMetadata(null, (d, e) => ((LtTextBlock)d).Translate()));
        public static readonly DependencyProperty ContextProperty = DependencyProperty.Register("Context", typeof(TranslationContext), typeof(LtTextBlock), new PropertyMetadata(TranslationContext.Default, (d, e) => ((LtTextBlock)d).Translate()));

        public LtTextBlock()
        {
            Loaded += (s, e) => { if (Alvovio.Help.UI.UiProperties.Current != null) Alvovio.Help.UI.UiProperties.Current.IsoChanged += IsoChanged; };
            Unloaded += (s, e) => { if (Alvovio.Help.UI.UiProperties.Current != null) Alvovio.Help.UI.UiProperties.Current.IsoChanged -= IsoChanged; };
        }

        public new string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TranslationContext Context
        {
            get { return (TranslationContext)GetValue(ContextProperty); }
            set { SetValue(ContextProperty, value); }
        }

        void IsoChanged(string iso, DbLang local, DbLang sdb)
        {
            Translate();
        }

        void Translate()
        {
            string text = Text;
            try
            {
                base.Text = string.IsNullOrEmpty(text) ? text : LtStringEx.Translate(text, Context);
            }
            catch
            {
                base.Text = text;
            }
        }
    }

    /// <summary>
    /// A text link that runs its Command when clicked.
    /// </summary>
    public class Link : LtTextBlock
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(Link));

        public Link()
        {
            Cursor = Cursors.Hand;
            TextDecorations = System.Windows.TextDecorations.Underline;
            Foreground = Brushes.Blue;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }

    /// <summary>
    /// A grid of Rows by Columns equal cells.
    /// </summary>
    public class SdGrid : Grid
    {
        public int Rows
        {
            get { return RowDefinitions.Count; }
            set { RowDefinitions.Clear(); for (int i = 0; i < value; ++i) RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); }
        }

        public int Columns
        {
            get { return ColumnDefinitions.Count; }
            set { ColumnDefinitions.Clear(); for (int i = 0; i < value; ++i) ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); }
        }
    }

    /// <summary>
    /// The icon of a report status with its Child beside it.
    /// </summary>
    public class StatusIconEx : Decorator
    {
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(SdRptTbl.StatusType), typeof(StatusIconEx), new PropertyMetadata((d, e) => ((StatusIconEx)d).UpdateIcon()));

        readonly Image _Icon = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
        readonly DockPanel _Panel = new DockPanel();
        readonly ContentPresenter _Child = new ContentPresenter();

        public StatusIconEx()
        {
            DockPanel.SetDock(_Icon, Dock.Left);
            _Panel.Children.Add(_Icon);
            _Panel.Children.Add(_Child);
            base.Child = _Panel;
        }

        public SdRptTbl.StatusType Status
        {
            get { return (SdRptTbl.StatusType)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public new UIElement Child
        {
            get { return _Child.Content as UIElement; }
            set { _Child.Content = value; }
        }

        void UpdateIcon()
        {
            string uri = ConvertStatusToIcon.Convert(Status, IconSize.Size16);
            _Icon.Source = string.IsNullOrEmpty(uri) ? null : new BitmapImage(new Uri(uri, UriKind.Relative));
        }
    }

    /// <summary>
    /// An image drawn at ImageWidth by ImageHeight.
    /// </summary>
    public class ImageEx : Image
    {
        public double ImageWidth { get { return Width; } set { Width = value; } }
        public double ImageHeight { get { return Height; } set { Height = value; } }
    }

    /// <summary>
    /// A turning wait indicator.
    /// </summary>
    public class Spinner : UserControl
    {
        public Spinner()
        {
            var rotate = new RotateTransform();
            var ring = new System.Windows.Shapes.Ellipse
            {
                Width = 32, Height = 32, StrokeThickness = 4, StrokeDashArray = new DoubleCollection { 4, 2 },
                Stroke = Brushes.SteelBlue, RenderTransformOrigin = new Point(0.5, 0.5), RenderTransform = rotate
            };
            Content = ring;
            rotate.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1.5))) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }

    /// <summary>
    /// A list view column whose header is a text id, with the sort shown on it and the way its
    /// cells compare (SortableListView).
    /// </summary>
    public class GridViewColumnLT : GridViewColumn
    {
        public enum SortOrder { None, Ascending, Descending }
        public enum ItemSortType { Default, String, StringInsensitive }

        private LtString _HeaderLT;
        private SortOrder _Sort;

        public string HeaderLTID
        {
            get { return _HeaderLT == null ? null : _HeaderLT.Id; }
            set { HeaderLT = value; }
        }

        /// <summary>
        /// The header text id; shown translated.
        /// </summary>
        public LtString HeaderLT
        {
            get { return _HeaderLT; }
            set
            {
                _HeaderLT = value;
                try
                {
                    using (DbLang dblang = Alvovio.Help.Globals.UiSdb.Current.OpenDbLang(TranslationContext.Local))
                    {
                        _HeaderLT.SetTranslation(App.Current.Iso, dblang);
                    }
                }
                catch
                {
                    // Without the language database the header shows its text id.
                }
                UpdateHeader();
            }
        }

        public SortOrder Sort
        {
            get { return _Sort; }
            set
            {
                _Sort = value;
                if (value != SortOrder.None)
                    LastSort = value;
                UpdateHeader();
            }
        }

        /// <summary>
        /// The direction the column was last sorted in.
        /// </summary>
        public SortOrder LastSort { get; private set; }

        public void FlipSort()
        {
            Sort = LastSort == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }

        public ItemSortType SortType { get; set; }

        /// <summary>
        /// The name of the item property the column shows and sorts by.
        /// </summary>
        public string PropertyName { get; set; }

        void UpdateHeader()
        {
            string text = _HeaderLT == null ? null : _HeaderLT.Text;
            if (_Sort == SortOrder.Ascending)
                text += " \u25B2";
            else if (_Sort == SortOrder.Descending)
                text += " \u25BC";
            Header = text;
        }
    }

    /// <summary>
    /// True when the value equals the parameter.
    /// </summary>
    public class EqualityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// True when the flags value has every flag of the parameter (or of the flags given).
    /// </summary>
    public class HasFlagsConverter : IValueConverter
    {
        readonly Enum _Flags;

        public HasFlagsConverter(Enum flags)
        {
            _Flags = flags;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flags = (parameter as Enum) ?? _Flags;
            var current = value as Enum;
            return current != null && flags != null && current.HasFlag(flags);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// True when every value is true.
    /// </summary>
    public class MultiBoolAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (object value in values)
            {
                if (!(value is bool) || !(bool)value)
                    return false;
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// A text box that takes a whole number only.
    /// </summary>
    public class IntTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            e.Handled = !IsValid(text);
            base.OnPreviewTextInput(e);
        }

        protected virtual bool IsValid(string text)
        {
            int value;
            return text == "-" || int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }
    }

    /// <summary>
    /// A text box that takes a whole number of zero or more only.
    /// </summary>
    public class UIntTextBox : IntTextBox
    {
        protected override bool IsValid(string text)
        {
            uint value;
            return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
        }
    }

    /// <summary>
    /// Shown on the load-point page when the reputation database could not be reached.
    /// </summary>
    public class LpaNoRepDb : UserControl
    {
        public LpaNoRepDb()
        {
            Content = new LtTextBlock { Text = "NoAccessToRepDb1_LT", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) };
        }
    }
}

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A link in a document: shows Text and opens Url when clicked (with its KB click ping).
    /// </summary>
    public class WebLink : TextBlock
    {
        public WebLink()
        {
            Cursor = Cursors.Hand;
            TextDecorations = System.Windows.TextDecorations.Underline;
            Foreground = Brushes.Blue;
        }

        public Alvovio.Diag.Framework.Grid.Url Url { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (Url != null)
                new UrlClicked(Url, Alvovio.Diag.Reporting.KbClickType.UrlClick).Display();
        }
    }
}
