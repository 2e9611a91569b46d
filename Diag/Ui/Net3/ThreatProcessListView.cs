/*
 * A ListView that shows either the processes or the modules of a scan, with localized sortable
 * columns and tab-delimited export. The columns are built once, on the first Loaded event,
 * according to DisplayMode, so the mode must be set before the control loads. A header click
 * clears every column's sort mark and calls SortBy. SortBy keeps sort keys in most-recent-first
 * order, each with its own direction, and hands the multi-key Compare to SortClicked, which does
 * the actual reordering. Clicking a name raises ItemClick with that row's data item.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;


namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	class ThreatProcessListView : ListView
	{
		public enum Mode { Process, Module }
		public Mode DisplayMode { get; set; }

		/// <summary>
		/// Null until the first Loaded event; GetTabDelimitedText reads it, so it must not be
		/// called earlier.
		/// </summary>
		GridView _GridView;
		/// <summary>
		/// WPF can raise Loaded more than once; this flag stops the columns from being rebuilt.
		/// </summary>
		bool loaded = false;
		/// <summary>
		/// Header IDs, most recently chosen first; Compare uses them in order as primary, secondary
		/// and further keys.
		/// </summary>
		List<string> _SortOrder = new List<string>();
		/// <summary>
		/// Direction for each header ID in _SortOrder.
		/// </summary>
		Dictionary<string, GridViewColumnLT.SortOrder> _SortDirection = new Dictionary<string, GridViewColumnLT.SortOrder>();

		public ThreatProcessListView()
		{
			this.SelectionMode = SelectionMode.Single;
			this.ItemContainerStyle = new Style(typeof(ListViewItem));
			this.ItemContainerStyle.Setters.Add(new Setter(ListViewItem.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
			this.ItemContainerStyle.Setters.Add(new Setter(ListViewItem.BackgroundProperty, new Binding("Status") { Converter = new SMRUiScanBackgroundConverter() }));

			// Columns wait for Loaded so that a DisplayMode set after construction still applies.
			this.Loaded += new RoutedEventHandler(ThreatProcessListView_Loaded);
		}

		private void ThreatProcessListView_Loaded(object sender, RoutedEventArgs e)
		{
			if (!loaded)
			{
				_GridView = new GridView() { AllowsColumnReorder = false };

				if (this.DisplayMode == Mode.Process)
				{
					// Only process rows get an ID column; module rows get Score instead.
					_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "ProcessID_LT", DisplayMemberBinding = new Binding("ProcessId") });
				}

				// Name column - a template that also shows the process bit in process display
				GridViewColumnLT name_column = new GridViewColumnLT()
				{
					HeaderLTID = this.DisplayMode == Mode.Process ? "ProcessName_LT" : "ModuleName_LT",
					Sort = GridViewColumnLT.SortOrder.Ascending,
					//DataTemplate must be use in order for the template binding to work.
					CellTemplate = new DataTemplate() { VisualTree = CreateNameColumnFactory() }
				};

				_GridView.Columns.Add(name_column);

				// This column is hidden for display process view
				if (this.DisplayMode == Mode.Module)
				{
					_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "Score_LT", DisplayMemberBinding = new Binding("Score") });
				}

				_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "Reputation_LT", DisplayMemberBinding = new Binding("Reputation") });
				_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "Product_LT", DisplayMemberBinding = new Binding("ProductName") });
				_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "Company_LT", DisplayMemberBinding = new Binding("CompanyName") });
				_GridView.Columns.Add(new GridViewColumnLT() { HeaderLTID = "Path_LT", DisplayMemberBinding = new Binding("NativePath") });

				// A GridViewColumnHeader is a ButtonBase, so header clicks bubble to this handler;
				// ListView_ColumnClick ignores other buttons.
				this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ListView_ColumnClick));
				// With _SortOrder empty, this puts the name column first and ascending; sorting
				// happens only if SortClicked is already set.
				SortBy(name_column);

				this.View = _GridView;
				loaded = true;
			}
		}

		/// <summary>
		/// Tag is bound to the whole row item so the click handler can pass it on. In Process mode
		/// the name sits in a horizontal StackPanel, followed by "*" and the ProcessBit value.
		/// </summary>
		private FrameworkElementFactory CreateNameColumnFactory()
		{
			FrameworkElementFactory nameFactory = new FrameworkElementFactory(typeof(TextBlock));
			nameFactory.SetResourceReference(TextBlock.StyleProperty, "LinkStyle");
			nameFactory.SetBinding(TextBlock.TagProperty, new Binding());
			nameFactory.SetBinding(TextBlock.TextProperty, new Binding("Name"));
			nameFactory.AddHandler(TextBlock.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(_Item_Click));

			if (this.DisplayMode == Mode.Module)
				return nameFactory;

			//For *
			FrameworkElementFactory processBitAsteriskFactory = new FrameworkElementFactory(typeof(TextBlock));
			processBitAsteriskFactory.SetValue(TextBlock.MarginProperty, new Thickness(5, 0, 0, 0));
			processBitAsteriskFactory.SetValue(TextBlock.TextProperty, "*");

			//For bit
			FrameworkElementFactory processBitFactory = new FrameworkElementFactory(typeof(TextBlock));
			processBitFactory.SetBinding(TextBlock.TextProperty, new Binding("ProcessBit"));

			//For the Stackpanel
			FrameworkElementFactory stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
			stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
			stackPanelFactory.AppendChild(nameFactory);
			stackPanelFactory.AppendChild(processBitAsteriskFactory);
			stackPanelFactory.AppendChild(processBitFactory);

			return stackPanelFactory;
		}

		/// <summary>
		/// The sender argument is the row's data item taken from Tag, not the TextBlock.
		/// </summary>
		public event MouseButtonEventHandler ItemClick;

		private void _Item_Click(object sender, MouseButtonEventArgs e)
		{
			if (sender is FrameworkElement && this.ItemClick != null)
				this.ItemClick((sender as FrameworkElement).Tag, e);
		}

		/// <summary>
		/// Every GridViewColumnLT loses its sort mark first, so only the clicked column shows one.
		/// A header of another column type still clears the marks but starts no sort.
		/// </summary>
		private void ListView_ColumnClick(object sender, RoutedEventArgs e)
		{
			ListView lv = sender as ListView;

			if (lv == null)
				return;

			if (!(lv.View is GridView))
				return;

			if (!(e.OriginalSource is GridViewColumnHeader))
				return;

			GridViewColumnLT column = (e.OriginalSource as GridViewColumnHeader).Column as GridViewColumnLT;

			foreach (var col in (lv.View as GridView).Columns)
			{
				if (col is GridViewColumnLT)
					(col as GridViewColumnLT).Sort = GridViewColumnLT.SortOrder.None;
			}

			if (column != null)
				SortBy(column);
		}

		/// <summary>
		/// Example: with order [Name], clicking Path gives [Path, Name] with Path ascending.
		/// Clicking Path again (index 0) flips every stored direction, Name's included. Clicking
		/// Name next (index 1) moves it to the front as ascending and keeps Path's direction.
		/// </summary>
		internal void SortBy(GridViewColumnLT column)
		{
			var columnheaderID = column.HeaderLTID;
			var index = _SortOrder.IndexOf(columnheaderID);

			if (index < 0)
			{
				this._SortDirection[columnheaderID] = GridViewColumnLT.SortOrder.Ascending;
				this._SortOrder.Insert(0, columnheaderID);
			}
			else if (index == 0)
			{
				// Flip all
				var keys = new List<string>(this._SortDirection.Keys);
				// Loops over a copy of the keys, because assigning into the dictionary while
				// enumerating its Keys throws.
				foreach (var headerID in keys)
				{
					if (this._SortDirection[headerID] == GridViewColumnLT.SortOrder.Ascending)
						this._SortDirection[headerID] = GridViewColumnLT.SortOrder.Descending;
					else
						this._SortDirection[headerID] = GridViewColumnLT.SortOrder.Ascending;
				}
			}
			else
			{
				this._SortOrder.RemoveAt(index);
				this._SortOrder.Insert(0, columnheaderID);
				this._SortDirection[columnheaderID] = GridViewColumnLT.SortOrder.Ascending;
			}

			column.Sort = this._SortDirection[columnheaderID];
			this.SortDisplayItems();
		}

		/// <summary>
		/// Receives Compare, converted to Comparison&lt;ThreatProcessItem&gt;; the callback must
		/// reorder the items itself.
		/// </summary>
		public System.Action<Comparison<ThreatProcessItem>> SortClicked { get; set; }

		private void SortDisplayItems()
		{
			if (this._SortOrder.Count > 0 && this.SortClicked != null)
				this.SortClicked(this.Compare);
		}

		/// <summary>
		/// The first key with a nonzero result decides, negated when that key is Descending. Items
		/// equal on every key return 0.
		/// </summary>
		public int Compare(ThreatListItem a, ThreatListItem b)
		{
			foreach (var column in this._SortOrder)
			{
				var x = this.Compare(column, a, b);
				if (x != 0)
				{
					if (this._SortDirection[column] == GridViewColumnLT.SortOrder.Descending)
						return -x;
					else
						return x;
				}
			}
			return 0;
		}

		/// <summary>
		/// Strings compare with invariant culture, ignoring case; Reputation compares its
		/// translated Text, so that order depends on the current language. Unknown IDs count as
		/// equal.
		/// </summary>
		private int Compare(string column, ThreatListItem a, ThreatListItem b)
		{
			switch (column)
			{
				case"ProcessID_LT":
					return a.ProcessId.CompareTo(b.ProcessId);

				case"Score_LT":
					return a.Score.CompareTo(b.Score);

				case"ProcessName_LT":
				case"ModuleName_LT":
					return String.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);

				case"Reputation_LT":
					return String.Compare(a.Reputation.Text, b.Reputation.Text, StringComparison.InvariantCultureIgnoreCase);

				case"Product_LT":
					return String.Compare(a.ProductName, b.ProductName, StringComparison.InvariantCultureIgnoreCase);

				case"Company_LT":
					return String.Compare(a.CompanyName, b.CompanyName, StringComparison.InvariantCultureIgnoreCase);

				case"Path_LT":
					return String.Compare(a.NativePath, b.NativePath, StringComparison.InvariantCultureIgnoreCase);

				default:
					return 0;
			}
		}

		/// <summary>
		/// The header row puts a tab after every header and ends with "\n". Data rows use
		/// AppendLine and hard-code the field order of each mode's columns. Items of the other type
		/// are skipped, and rows keep the current Items order.
		/// </summary>
		public StringBuilder GetTabDelimitedText()
		{
			StringBuilder sb = new StringBuilder();

			for (int x = 0; x < this._GridView.Columns.Count; x++)
			{
				GridViewColumnLT column = this._GridView.Columns[x] as GridViewColumnLT;
				sb.Append(column.HeaderLT.Text + "\t");
			}
			sb.Append("\n");

			switch (this.DisplayMode)
			{
				case Mode.Process:
					foreach (var item in this.Items)
					{
						var process = item as ThreatProcessItem;
						if (process != null)
							sb.AppendLine(process.ProcessId + "\t" + process.Name + "\t" + process.Reputation.Text + "\t" + process.ProductName + "\t" + process.CompanyName + "\t" + process.NativePath);
					}
					break;

				case Mode.Module:
					foreach (var item in this.Items)
					{
						var module = item as ThreatProcessModule;
						if (module != null)
							sb.AppendLine(module.Name + "\t" + module.Score + "\t" + module.Reputation.Text + "\t" + module.ProductName + "\t" + module.CompanyName + "\t" + module.NativePath);
					}
					break;
			}

			return sb;
		}
	}
}
