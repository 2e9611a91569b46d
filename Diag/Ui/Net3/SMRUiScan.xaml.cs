/*
 * Code-behind of the SMR list control. The CreatedBy property selects the view model:
 * LoadPointReport and SpeReport each get their own report view model, while ViewModel leaves
 * DataContext as it is. Most handlers forward a click to SMRUiScanViewModel when CreatedBy is
 * ViewModel, and to SMRUiScanViewModelBase otherwise. Double-clicking a row, or clicking its text,
 * opens a detail dialog for the SmrItem stored in the element's Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SMRUiScan : UserControl
    {
		public enum CreatedByType { ViewModel, LoadPointReport, SpeReport }
		/// <summary>
		/// The metadata gives no default, so the value-type default ViewModel applies. The callback
		/// fires only when the value actually changes, so leaving CreatedBy at ViewModel never
		/// creates a report view model.
		/// </summary>
		public static readonly DependencyProperty CreatedByProperty = DependencyProperty.Register("CreatedBy", typeof(CreatedByType), typeof(SMRUiScan), new UIPropertyMetadata(SourceChangedCallback));

		public CreatedByType CreatedBy
        {
			get { return (CreatedByType)GetValue(CreatedByProperty); }
			set { SetValue(CreatedByProperty, value); }
        }

		private static void SourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SMRUiScan scan = d as SMRUiScan;
			scan.CreatedBy = ((CreatedByType)e.NewValue);
			// A new view model replaces DataContext on each change. The report view models build
			// their list through CreateDisplayList when Display runs.
			if (scan.CreatedBy == CreatedByType.LoadPointReport)
			{
				scan.DataContext = new LpReportUiScanViewModel(scan);
			}
			else if (scan.CreatedBy == CreatedByType.SpeReport)
			{
				scan.DataContext = new SpeReportUiScanViewModel(scan);
			}
		}


        public SMRUiScan()
        {
            InitializeComponent();
        }


        void Button_Close(object sender, RoutedEventArgs e)
        {
            (DataContext as SMRUiScanViewModel).Close();
        }

        void DockPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a ClickCount of 2 or more opens the item. A single click does nothing here.
            if (e.ClickCount >= 2)
            {
                DisplayItem((sender as FrameworkElement).Tag as SmrItem);
            }
        }

		void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The cast must match CreatedBy. A mismatched `as` yields null, and the call then
			// throws.
			if (CreatedBy == CreatedByType.ViewModel)
            {
                (DataContext as SMRUiScanViewModel).DefinitionClick();
            }
			else 
            {
                (DataContext as SMRUiScanViewModelBase).DefinitionClick();
            }
        }

		void FilterClick(object sender, MouseButtonEventArgs e)
		{
			if (CreatedBy == CreatedByType.ViewModel)
			{
				(DataContext as SMRUiScanViewModel).FilterClick();
			}
			else
			{
				(DataContext as SMRUiScanViewModelBase).FilterClick();
			}
		}

        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            DisplayItem((sender as TextBlock).Tag as SmrItem);
        }

        private void DisplayItem(SmrItem item)
        {
            SMRUiScanInfoViewModel SMRUiScanInfoViewModel = new SMRUiScanInfoViewModel(item, IsSpe());
            SMRUiScanInfoViewModel.ShowDialog();
        }

        /// <summary>
        /// Every value other than LoadPointReport counts as SPE, ViewModel included.
        /// </summary>
        private bool IsSpe()
        {
            if (CreatedBy == CreatedByType.LoadPointReport)
            {
                return false;
            }
            return true;
        }

        void CheckBox_Click(object sender, RoutedEventArgs e)
        {
			if (CreatedBy == CreatedByType.ViewModel)
			{
				(DataContext as SMRUiScanViewModel).AllRiskCheckClicked((sender as CheckBox).IsChecked.Value);
			}
			else
			{
				(DataContext as SMRUiScanViewModelBase).AllRiskCheckClicked((sender as CheckBox).IsChecked.Value);
			}
		}

        void CheckBox_ForSmr(object sender, RoutedEventArgs e)
        {
			if (CreatedBy == CreatedByType.ViewModel)
			{
				(DataContext as SMRUiScanViewModel).SmrItemCheck();
			}
			else
			{
				(DataContext as SMRUiScanViewModelBase).SmrItemCheck();
			}
		}

		void Button_Copy(object sender, RoutedEventArgs e)
		{
			if (CreatedBy == CreatedByType.ViewModel)
			{
				(DataContext as SMRUiScanViewModel).ButtonCopy();
			}
			else
			{
				(DataContext as SMRUiScanViewModelBase).ButtonCopy();
			}
		}

		/// <summary>
		/// There is no CreatedBy branch here, so this works only when DataContext is an
		/// SMRUiScanViewModel.
		/// </summary>
		void Button_Remove(object sender, RoutedEventArgs e)
		{
			(DataContext as SMRUiScanViewModel).ButtonRemove();
		}

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the load-point report refreshes when it becomes visible. Display passes true,
            // so the cached list is reused if one exists.
            if (CreatedBy == CreatedByType.LoadPointReport && Visibility == Visibility.Visible)
            {
                (DataContext as SMRUiScanViewModelBase).Display();
            }
        }
    }
}
