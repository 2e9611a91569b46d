/*
 * Builds the widget view: a title text block above a 2x2 grid of four ScanResultsItem controls.
 * Each item binds by name (Item1 to Item4) to a ScanResult through the inherited DataContext. An
 * item stays collapsed until its Source becomes non-null. SourceChanged then copies the source's
 * status, text and command into the item's own dependency properties, which its status icon and
 * link bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Alvovio.Diag.Tables;
using Grid = System.Windows.Controls.Grid;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
    public class ScanResults : UserControl
    {
        public ScanResults() 
        {
            StackPanel stack_panel = new StackPanel();
            stack_panel.Children.Add(MakeTitleTextBlock());
            stack_panel.Children.Add(MakeWidgetsGrid());
            Content = stack_panel;
        }

        private LtTextBlock MakeTitleTextBlock()
        {
            var block = new LtTextBlock();
            // Both paths resolve against the DataContext inherited from the control, which this
            // class never sets itself.
            block.SetBinding(LtTextBlock.TextProperty, "Title");
            block.SetBinding(LtTextBlock.FontSizeProperty, "TitleFontSize");
            return block;
        }

        private SdGrid MakeWidgetsGrid()
        {
            // Item1 and Item2 fill column 0, rows 0 and 1, with a right margin of 20 that
            // separates them from column 1. Item3 and Item4 fill column 1, so the slots run column
            // by column.
            return new SdGrid 
            {
                HorizontalAlignment = HorizontalAlignment.Left,

                Rows = 2,
                Columns = 2,

                Children = 
                { 
                    MakeWidget("Item1", new Thickness(5, 5, 20, 5), 0, 0),
                    MakeWidget("Item2", new Thickness(5, 5, 20, 5), 1, 0),
                    MakeWidget("Item3", new Thickness(5), 0, 1),
                    MakeWidget("Item4", new Thickness(5), 1, 1),
                }
            };
        }

        private ScanResultsItem MakeWidget(string source, Thickness margin, int row, int col)
        {
            var item = new ScanResultsItem { Margin = margin };
            item.SetBinding(ScanResultsItem.SourceProperty, source);

            // The attached Grid.Row and Grid.Column values place the item in its cell.
            Grid.SetRow(item, row);
            Grid.SetColumn(item, col);

            return item;
        }
    }

    /// <summary>
    /// Plain data with no change notification. ScanResultsItem copies its values once when it is
    /// assigned as Source, so changing a ScanResult afterwards does not update the item.
    /// </summary>
    public class ScanResult
    {
        public StatusType Status { get; set; }
        public string Text { get; set; }
        public ICommand Command { get; set; }
    }

    public class ScanResultsItem : UserControl
    {
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(StatusType), typeof(ScanResultsItem));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ScanResultsItem));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ScanResultsItem));
        /// <summary>
        /// SourceChanged is the only code that sets the item's visibility and its other three
        /// properties.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ScanResult), typeof(ScanResultsItem), new PropertyMetadata(SourceChanged));

        public ScanResultsItem()
        {
            StatusIconEx icon = new StatusIconEx();
            // Source = this binds to the item's own properties rather than to the inherited
            // DataContext.
            icon.SetBinding(StatusIconEx.StatusProperty, new Binding("Status") { Source = this });
            Content = icon;

            Link link = new Link();
            link.SetBinding(LtTextBlock.TextProperty, new Binding("Text") { Source = this });
            link.SetBinding(Link.CommandProperty, new Binding("Command") { Source = this });

            // The link becomes the icon's child, so the text and command show inside the status
            // icon.
            icon.Child = link;

            // default first status item status is to be hidden
            Visibility = Visibility.Collapsed;
        }

        public StatusType Status
        {
            get { return (StatusType)this.GetValue(StatusProperty); }
            set { this.SetValue(StatusProperty, value); }
        }
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public ScanResult Source
        {
            get { return (ScanResult)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// The callback is registered only for ScanResultsItem, so the as-cast yields the item.
        /// When Source becomes null the item collapses, but it keeps its previous Status, Text and
        /// Command until a new source overwrites them.
        /// </summary>
        private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScanResultsItem view = d as ScanResultsItem;
            ScanResult source = (ScanResult)e.NewValue;

            if (source == null)
            {
                view.Visibility = Visibility.Collapsed;
            }
            else
            {
                view.Visibility = Visibility.Visible;
                view.Status = source.Status;
                view.Text = source.Text;
                view.Command = source.Command;
            }
        }
    }
}
