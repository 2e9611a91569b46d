/*
 * Code-behind for a list view of scan result items whose grid columns are built in code from
 * FrameworkElementFactory templates. Setting CreatedBy to LoadPointReport swaps in an Lpa view
 * model. CreateGridViewHeaders picks one of four column layouts and, while a view model is
 * present, records header mappings in its MapHeaderProperties. The sort helper receives those
 * mappings on the first header click. Check boxes, risk links and toolbar buttons inside the
 * templates route their clicks back to handlers here, which forward them to the view model or to
 * the ScanExButton held in a button's Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3.Obsolete;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SMRUiScanEx : UserControl
    {
        /// <summary>
        /// Records what kind of owner created the control. Only LoadPointReport changes behaviour
        /// here, and IsSpe treats ViewModel and SpeReport alike.
        /// </summary>
        public enum CreatedByType
        {
            ViewModel,
            LoadPointReport,
            SpeReport
        }

        /// <summary>
        /// Selects one of the layouts in CreateGridViewHeaders; both Copy variants begin with a
        /// check-box column.
        /// </summary>
        internal enum HeaderType
        {
            LpaCopy,
            LpaNoCopy,
            SpeCopy,
            SpeNoCopy
        }

        /// <summary>
        /// Created on the first header click, then reused for every later click.
        /// </summary>
        private Obsolete.SortableListView _SortableListView;

        /// <summary>
        /// Null whenever DataContext is not an SMRUiScanExVM, which is why the column builders
        /// check it before recording header mappings.
        /// </summary>
        internal SMRUiScanExVM ViewModel => DataContext as SMRUiScanExVM;

        public CreatedByType CreatedBy
        {
            get => (CreatedByType)GetValue(CreatedByProperty);
            set => SetValue(CreatedByProperty, value);
        }

        public static readonly DependencyProperty CreatedByProperty =
            DependencyProperty.Register("CreatedBy", typeof(CreatedByType), typeof(SMRUiScanEx),
            new UIPropertyMetadata(SourceChangedCallback));

        /// <summary>
        /// Runs whenever CreatedBy changes value. Only LoadPointReport replaces the DataContext,
        /// with a new SMRUiScanExVMLpa that is given this control; other values keep whatever
        /// DataContext is already in place.
        /// </summary>
        private static void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scanEx = d as SMRUiScanEx;
            scanEx.CreatedBy = (CreatedByType)e.NewValue;
            if (scanEx.CreatedBy == CreatedByType.LoadPointReport)
            {
                scanEx.DataContext = new SMRUiScanExVMLpa(scanEx);
            }
        }

        public SMRUiScanEx()
        {
            InitializeComponent();
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as SMRUiScanViewModel).DefinitionClick();
        }

        /// <summary>
        /// True for both ViewModel and SpeReport; the result is passed to the info dialog opened
        /// from a risk link.
        /// </summary>
        private bool IsSpe()
        {
            return CreatedBy != CreatedByType.LoadPointReport;
        }

        private void ItemCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SmrItemCheck();
        }

        /// <summary>
        /// Refreshes the list only for a LoadPointReport owner while Visibility is Visible. An Lpa
        /// view model redraws its item list with false; any other DataContext is cast to
        /// SMRUiScanViewModelBase and told to Display.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (CreatedBy != CreatedByType.LoadPointReport || Visibility != Visibility.Visible)
                return;

            if (DataContext is SMRUiScanExVMLpa lpaViewModel)
            {
                lpaViewModel.DisplaySmrItemList(false);
                return;
            }
            (DataContext as SMRUiScanViewModelBase).Display();
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // The sorter takes the header mappings gathered while the columns were built, so it is
            // made on first use rather than in the constructor.
            if (_SortableListView == null)
            {
                _SortableListView = new Obsolete.SortableListView(this, ListView, ViewModel.MapHeaderProperties);
            }
            _SortableListView.GridViewColumnHeaderClickedHandler(sender, e);
        }

        /// <summary>
        /// Clears any row selection at once, so rows never stay highlighted. Setting the index to
        /// -1 raises SelectionChanged again, and the check ends that second call.
        /// </summary>
        private void LpaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListView.SelectedIndex != -1)
            {
                ListView.SelectedIndex = -1;
            }
        }

        private void LpaFileClickedOn(object sender, MouseButtonEventArgs e)
        {
            // Tag holds the row's item through the empty Binding set in CreateRiskTextBlock, so
            // the clicked link yields its SmrItem.
            var item = (sender as TextBlock).Tag as SmrItem;
            new SMRUiScanInfoViewModel(item, IsSpe()).ShowDialog();
        }

        /// <summary>
        /// Example: LpaCopy yields the Check, Score, Risk, Type, Status, Recommendation and Path
        /// columns in that order, while SpeNoCopy yields only Risk, Type, Status and
        /// Recommendation. In every layout the first column is the one drawn inside the status
        /// border.
        /// </summary>
        internal void CreateGridViewHeaders(HeaderType headerType)
        {
            switch (headerType)
            {
                case HeaderType.LpaCopy:
                    AddCheckColumn();
                    AddTextColumn(60, "Score_LT", "Score");
                    break;
                case HeaderType.LpaNoCopy:
                    AddTextColumnWithBorder(60, "Score_LT", "Score");
                    break;
                case HeaderType.SpeCopy:
                    AddCheckColumn();
                    break;
                case HeaderType.SpeNoCopy:
                    // SpeNoCopy has no check or score column, so the risk column itself carries
                    // the status border and is skipped by the check below.
                    CreateRiskColumn(400, "Risk_LT", "Name", true);
                    break;
            }

            // Every other layout adds a plain risk column after its leading column.
            if (headerType != HeaderType.SpeNoCopy)
            {
                CreateRiskColumn(400, "Risk_LT", "Name", false);
            }

            AddTextColumn(100, "Type_LT", "Type");
            AddTextColumn(100, "Status_LT", "StatusStr");
            AddTextColumn(120, "Recommendation_LT", "RecommendStr");

            // Only the two Lpa layouts end with the file path column.
            if (headerType == HeaderType.LpaCopy || headerType == HeaderType.LpaNoCopy)
            {
                AddTextColumn(200, "Path", "FilePath");
            }
        }

        /// <summary>
        /// The column is 30 wide. Each cell wraps the row's check box in the status border, and the
        /// header holds a check box whose click goes to HeaderCheckBox_Click.
        /// </summary>
        private void AddCheckColumn()
        {
            var statusBorder = CreateStatusBorder();
            statusBorder.AppendChild(CreateItemCheckBox());

            var column = new GridViewColumn
            {
                Width = 30,
                Header = CreateHeaderCheckBox(),
                CellTemplate = new DataTemplate { VisualTree = statusBorder }
            };
            // The column has no display binding, so its mapping is recorded as Check with
            // NoBinding.
            AddColumn(column, "Check", "NoBinding");
        }

        /// <summary>
        /// Shows one item property as plain text through DisplayMemberBinding, with the header text
        /// key given to HeaderLT.
        /// </summary>
        private void AddTextColumn(int width, string headerText, string displayBindingName)
        {
            var column = new GridViewColumnLT
            {
                Width = width,
                HeaderLT = headerText,
                DisplayMemberBinding = new Binding(displayBindingName)
            };
            AddColumn(column, headerText, displayBindingName);
            if (ViewModel != null)
            {
                ViewModel.MapHeaderProperties.Add(new MapHeaderProperty(headerText, displayBindingName));
            }
        }

        /// <summary>
        /// Leading-column template piece: a 4-wide left border, 30 high, whose brush comes from the
        /// item's Status through SMRUiScanEndConverter.
        /// </summary>
        private FrameworkElementFactory CreateStatusBorder()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderThicknessProperty, new Thickness(4, 0, 0, 0));
            // The negative left margin moves the border 6 units left of where the cell content
            // would start.
            border.SetValue(MarginProperty, new Thickness(-6, 0, 0, 0));
            border.SetValue(HeightProperty, 30.0);
            border.SetBinding(Border.BorderBrushProperty, new Binding("Status") { Converter = new SMRUiScanEndConverter() });
            return border;
        }

        private FrameworkElementFactory CreateItemCheckBox()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetValue(MarginProperty, new Thickness(5, 0, 0, 0));
            checkBox.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            checkBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ItemCheckBox_Click));
            // An empty Binding puts the row item itself in Tag.
            checkBox.SetBinding(TagProperty, new Binding());
            // IsChecked binds two-way by default, so a tick writes the item's IsSelected as well
            // as raising ItemCheckBox_Click.
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected"));
            return checkBox;
        }

        private CheckBox CreateHeaderCheckBox()
        {
            var checkBox = new CheckBox();
            checkBox.Click += HeaderCheckBox_Click;
            return checkBox;
        }

        /// <summary>
        /// Like AddTextColumn, but the text sits inside the status border through a cell template,
        /// and the header is set to the text directly rather than through HeaderLT.
        /// </summary>
        private void AddTextColumnWithBorder(int width, string headerText, string textBindingName)
        {
            var statusBorder = CreateStatusBorder();
            statusBorder.AppendChild(CreateTextBlock(textBindingName));

            var column = new GridViewColumn
            {
                Width = width,
                Header = headerText,
                CellTemplate = new DataTemplate { VisualTree = statusBorder }
            };
            AddColumn(column, headerText, textBindingName);
        }

        private FrameworkElementFactory CreateTextBlock(string textBindingName)
        {
            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(TextBlock.TextProperty, new Binding(textBindingName));
            return textBlock;
        }

        /// <summary>
        /// With isStatusBorder set, the link text sits inside the status border; otherwise the link
        /// is the whole cell.
        /// </summary>
        private void CreateRiskColumn(int width, string headerText, string textBindingName, bool isStatusBorder)
        {
            var riskTextBlock = CreateRiskTextBlock(textBindingName);
            FrameworkElementFactory visualTree;
            if (isStatusBorder)
            {
                visualTree = CreateStatusBorder();
                visualTree.AppendChild(riskTextBlock);
            }
            else
            {
                visualTree = riskTextBlock;
            }

            var column = new GridViewColumnLT
            {
                Width = width,
                HeaderLT = headerText,
                CellTemplate = new DataTemplate { VisualTree = visualTree }
            };
            AddColumn(column, headerText, textBindingName);
        }

        /// <summary>
        /// Every builder funnels through here, so the column order on screen follows the order of
        /// the calls.
        /// </summary>
        private void AddColumn(GridViewColumn col, string headerText, string textBindingName)
        {
            GridView.Columns.Add(col);
            if (ViewModel != null)
            {
                ViewModel.MapHeaderProperties.Add(new MapHeaderProperty(headerText, textBindingName));
            }
        }

        /// <summary>
        /// Makes the text look and act like a link: blue, underlined, a hand cursor on hover, and a
        /// mouse-up that opens the item's info dialog through LpaFileClickedOn.
        /// </summary>
        private FrameworkElementFactory CreateRiskTextBlock(string textBindingName)
        {
            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
            textBlock.SetValue(TextBlock.TextDecorationsProperty, new TextDecorationCollection(TextDecorations.Underline));
            textBlock.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(LpaFileClickedOn));
            textBlock.SetBinding(TextBlock.TextProperty, new Binding(textBindingName));
            textBlock.SetBinding(TagProperty, new Binding());
            // Source is the control's DataContext at the moment the column is built, not the row
            // item. Every row therefore shows the same tooltip, and a later DataContext change
            // does not reach it.
            textBlock.SetBinding(ToolTipProperty, new Binding("ToolTipStr") { Source = DataContext });

            // The hand cursor comes from a style trigger on IsMouseOver attached to the link.
            var style = new Style(typeof(TextBlock));
            textBlock.SetValue(StyleProperty, style);
            var mouseOverTrigger = new Trigger
            {
                Property = IsMouseOverProperty,
                Value = true
            };
            style.Triggers.Add(mouseOverTrigger);
            mouseOverTrigger.Setters.Add(new Setter(CursorProperty, Cursors.Hand));
            return textBlock;
        }

        /// <summary>
        /// Passes the header box's new checked state to AllRiskCheckClicked.
        /// </summary>
        private void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AllRiskCheckClicked((sender as CheckBox).IsChecked.Value);
        }

        /// <summary>
        /// Each toolbar button's Tag carries its ScanExButton model. The click is forwarded so the
        /// model raises Clicked with the original sender.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = (sender as Button).Tag as ScanExButton;
            button.OnClicked(sender, e);
        }
    }
}
