using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Alvovio.Diag.Ui.Net3.Obsolete
{
	/// <summary>
	/// Helper class to allow you to add sortable headers to a WPF ListView control.
	/// 
	/// To use, data binding must be used to build out the ListView.When a user then clicks a column header,
	/// the ListView will be sorted possibly with a visual 'arrow' added to column header ala the Windows operating system.To accomplish this functionality, simply,
	/// 
	/// Register the Click listener for the GridViewColumnHeader in XAML to the helper class SortableListView.The UserControl and ListView must be passed as arguments to the helper constructor.
	/// Optional customization is permitted with use of a List<MapHeaderProperty>; this solves the lack of data binding in WPF to easily bind a column header title to the property which it should sort by.
	/// The MapHeaderProperties helps overcomes this issue by able to associate the column title to property name.
	/// Default column sort when nothing is passed via the MapHeaderProperties is Ascending.
	/// 
	/// </summary>
	/// <example>
	/// 
	/// <code>
	/// public YourViewName() {
	///		// unrelated code ... 
	///		new SortableListView(this, view_report_latestscan_info, _homeListHeaderProperties) ; // build sortable class from here
	/// }
	/// </code>
	/// </example>
	public class SortableListView
	{
		private UserControl _UserControl;
		private ListView _ListView;
		private List<MapHeaderProperty> _MapHeaderProperties;

		private GridViewColumnHeader _lastHeaderClicked = null;
		/// <summary>
		/// Ascending is the first direction for any newly clicked column, and it alternates on
		/// repeated clicks of the same column.
		/// </summary>
		private ListSortDirection _lastDirection = ListSortDirection.Ascending; // initial display by alphabetical order

		/// <summary>
		/// Constructs the sortable control using a list to translate the ListView column header to the property
		/// the data is bound.
		/// </summary>
		/// <param name="userControl">the user control establishing the layout and binding</param>
		/// <param name="listView">the list view control with column header data bound to the list being displayed</param>
		/// <param name="mapHeaderProperties">the list of MapHeaderProperty objects</param>
		public SortableListView(UserControl userControl, ListView listView, List<MapHeaderProperty> mapHeaderProperties)
		{
			_UserControl = userControl;
			_ListView = listView;
			_MapHeaderProperties = mapHeaderProperties;
		}

		/// <summary>
		/// Constructs the sortable control using the headers as data bindings.  Sorting will by default be
		/// ascending, only unless the user clicks on column to toggle sorting by order.
		/// </summary>
		/// <param name="userControl">the user control establishing the layout and binding</param>
		/// <param name="listView">the list view control with column header data bound to the list being displayed</param>
		public SortableListView(UserControl userControl, ListView listView)
			:this(userControl, listView, null)
		{
		}

		/// <summary>
		/// This method is required for registration to the GridViewColumnHeader you wish to allow sorting for the header.
		/// If a List of MapHeaderProperties is passed to the helper constructor, the header text is mapped to the property
		/// to sort by, otherwise the path of the column's display binding is the property it must sort by.
		/// </summary>
		/// <param name="sender">The sender passed by the event handler, for example, clicking a GridViewColumnHeader</param>
		/// <param name="e">the event passed by the event handler</param>
		public void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			var headerClicked = e.OriginalSource as GridViewColumnHeader;
			// Padding headers are the filler space right of the last column and have no column to
			// sort on.
			if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
			{
				// We can't sort the Checkbox column.
				var tb = headerClicked.Column.Header as CheckBox;
				if (tb != null) return; // don't try to sort on the the product's checkbox column

				String clickedHeaderName;
				ListSortDirection direction = SortDirection(headerClicked);

				// Without a map, the column must have a DisplayMemberBinding, since its binding
				// path is used as the sort property.
				if(_MapHeaderProperties == null) {
					clickedHeaderName =  (headerClicked.Column.DisplayMemberBinding as Binding).Path.Path;
				}
				else { 
					// With a map, the header text is used as the key and is translated to a
					// property name in Sort; an unmapped header is used as the property name
					// itself.
					clickedHeaderName = headerClicked.Column.Header as string;
				}

				Sort(clickedHeaderName, direction);
				SetHeaderTemplate(headerClicked, direction);
				// The arrow is set on the new header before the old one is cleared; clicking the
				// same header again only swaps its arrow.
				RemoveArrowLastHeader(headerClicked);
				
				_lastHeaderClicked = headerClicked;
				_lastDirection = direction;
			}
		}

		private ListSortDirection SortDirection(GridViewColumnHeader headerClicked)
		{
			if (headerClicked != _lastHeaderClicked)
				return ListSortDirection.Ascending;

			return _lastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
		}

		private void SetHeaderTemplate(GridViewColumnHeader headerClicked, ListSortDirection direction)
		{
			if (direction == ListSortDirection.Ascending)
				headerClicked.Column.HeaderTemplate = _UserControl.Resources["HeaderTemplateArrowUp"] as DataTemplate;
			else
				headerClicked.Column.HeaderTemplate = _UserControl.Resources["HeaderTemplateArrowDown"] as DataTemplate;
		}

		private void RemoveArrowLastHeader(GridViewColumnHeader headerClicked)
		{
			if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
				_lastHeaderClicked.Column.HeaderTemplate = null;
		}

		private void Sort(String clickedHeaderName, ListSortDirection direction)
		{
			// Sorting goes through the default collection view, so it changes the displayed order
			// and leaves the source list untouched.
			ICollectionView dataView = CollectionViewSource.GetDefaultView(_ListView.ItemsSource);

			if (dataView != null)
			{
				MapHeaderProperty mapProp = null;
				SortDescription sd = new SortDescription(clickedHeaderName, direction);
				if (_MapHeaderProperties != null)
				{
					mapProp = _MapHeaderProperties.Find(p => p != null && p.Header != null && p.Header.Text != null ? p.Header.Text.Equals(clickedHeaderName) : false);						
				
					if (mapProp != null)
						sd = new SortDescription(mapProp.PropertyName, direction);					
				}
				if(dataView.SortDescriptions != null) {
					// Clearing first leaves a single sort key, so earlier column clicks do not act
					// as secondary sorts.
					dataView.SortDescriptions.Clear();
					dataView.SortDescriptions.Add(sd);
				}

				dataView.Refresh();
			}
		}        
	}
}
