/*
 * A user control that lists autorun entries and builds its own view model when constructed. The
 * InTab dependency property holds a TabItem that can be set from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LpaAutoRun.xaml
    /// </summary>
    public partial class LpaAutoRun : UserControl
    {
        #region Visibility
        public static readonly DependencyProperty InTabProperty =
            DependencyProperty.Register("InTab", typeof(TabItem), typeof(LpaAutoRun), new UIPropertyMetadata(SourceChangedCallback));

        public TabItem InTab
        {
            get { return (TabItem)GetValue(InTabProperty); }
            set { SetValue(InTabProperty, value); }
        }

        private static void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LpaAutoRun myControl = d as LpaAutoRun;

            myControl.InTab = (e.NewValue as TabItem);
        }

        #endregion
        public LpaAutoRun()
        {
            InitializeComponent();
            // Builds the view model right after InitializeComponent, so it loads its data from the
            // database while the control is still being constructed.
            DataContext = new LpaAutoRunViewModel(this);
        }
    }
}
