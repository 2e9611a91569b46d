/*
 * Adds multi-column click-to-sort to a ListView whose ItemsSource is an ObservableCollection. The
 * item type, set directly or inferred from the source, is reflected into a map from property name
 * to property. _SortOrder holds the sort keys with the most recent first, and each
 * GridViewColumnLT names its property. Header clicks, Loaded and source changes all end in
 * SortDisplayItems, which sorts the collection in place.
 */
namespace Alvovio.Diag.Ui.Net3
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Reflection;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using Alvovio.Diag.Framework;


	public class SortableListView : ListView
	{
		public static readonly DependencyProperty ItemTypeProperty =
			DependencyProperty.Register("ItemType",
				typeof(Type),
				typeof(SortableListView),
				new PropertyMetadata(ItemTypePropertyChanged));

		public Type ItemType
		{
			get { return GetValue(ItemTypeProperty) as Type; }
			set { SetValue(ItemTypeProperty, value); }
		}

		static void ItemTypePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			(o as SortableListView).MapProperties(e.NewValue as Type);
		}

		void OnColumnClicked(object sender, RoutedEventArgs e)
		{
			if (View is GridView && e.OriginalSource is GridViewColumnHeader)
			{
				// Clicks from any ButtonBase bubble here, so only header clicks on a GridView
				// column that is a GridViewColumnLT with a property name are acted on. The other
				// columns lose their sort mark but stay in _SortOrder as lower-priority keys.
				var c = (e.OriginalSource as GridViewColumnHeader).Column as GridViewColumnLT;
				if (c != null && c.PropertyName != null)
				{
					foreach (var d in (View as GridView).Columns)
					{
						var d1 = d as GridViewColumnLT;
						if (c != d && d1 != null)
						{
							d1.Sort = GridViewColumnLT.SortOrder.None;
						}
					}
					SortBy(c);
				}
			}
		}

		public void ClearSort()
		{
			_SortOrder.Clear();
			if (View is GridView)
			{
				foreach (var d in (View as GridView).Columns)
				{
					var d1 = d as GridViewColumnLT;
					if (d1 != null)
					{
						d1.Sort = GridViewColumnLT.SortOrder.None;
					}
				}
			}
		}

		public void SortBy(GridViewColumnLT column, GridViewColumnLT.SortOrder? order = null)
		{
			if (column.PropertyName != null)
			{
				// There are three cases. A new column goes first, Ascending unless an order is
				// given. The current first key flips every key's direction; a click passes no
				// order, so a click always flips. Any other key moves to the front. For keys
				// [Name, Size], clicking Size gives [Size, Name] with Size ascending, and clicking
				// Size again flips both.
				var index = _SortOrder.FindIndex(c => c.Column == column);
				if (order == GridViewColumnLT.SortOrder.None)
				{
					order = null;
				}
				if (index < 0)
				{
					column.Sort = order ?? GridViewColumnLT.SortOrder.Ascending;
					PropertyInfo property;
					// An unmapped property name leaves Property null, and CompareItems skips that
					// key.
					_PropertyMap.TryGetValue(column.PropertyName, out property);
					_SortOrder.Insert(0, new ColumnInfo() { Column = column, Property = property });
				}
				else if (index == 0)
				{
					if (order != column.Sort)
					{
						foreach (var c in _SortOrder)
						{
							c.Column.FlipSort();
						}
					}
				}
				else
				{
					var c = _SortOrder[index];
					_SortOrder.RemoveAt(index);
					_SortOrder.Insert(0, c);
					column.Sort = order ?? GridViewColumnLT.SortOrder.Ascending;
				}

				SortDisplayItems();
			}
		}

		void SortDisplayItems()
		{
			if (ItemType != null)
			{
				// The element type is known only at run time, so the generic helper is found by
				// name. GetMethod without binding flags finds only public methods, so the helper
				// must stay public.
				typeof(SortableListView).GetMethod("SortDisplayItemsHelper").MakeGenericMethod(new Type[] { ItemType }).Invoke(this, null);
			}
		}

		public void SortDisplayItemsHelper<T>()
		{
			if (_SortOrder.Count > 0)
			{
				// Sources other than ObservableCollection<T> are left unsorted.
				var cltn = ItemsSource as ObservableCollection<T>;
				if (cltn != null)
				{
					cltn.Sort((a, b) => CompareItems(a, b));
				}
			}
		}

		int CompareItems<T>(T a, T b)
		{
			// Keys are tried in priority order, and the first non-zero result decides. A
			// Descending LastSort negates it: Size 5 against 3 gives 1, or -1 when descending.
			foreach (var c in _SortOrder)
			{
				if (c.Property != null)
				{
					var va = c.Property.GetValue(a, null);
					var vb = c.Property.GetValue(b, null);
					var r = CompareItems(c.Column, va, vb);
					if (r != 0)
					{
						return (c.Column.LastSort == GridViewColumnLT.SortOrder.Descending ? -r : r);
					}
				}
			}
			return 0;
		}

		int CompareItems<T>(GridViewColumnLT column, T a, T b)
		{
			// Nulls sort before any value, and two nulls are equal.
			if (a == null)
			{
				if (b != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
			if (b == null)
			{
				return 1;
			}

			switch (column.SortType)
			{
				case GridViewColumnLT.ItemSortType.String:
					return string.Compare(a.ToString(), b.ToString());
				case GridViewColumnLT.ItemSortType.StringInsensitive:
					return string.Compare(a.ToString(), b.ToString(), StringComparison.InvariantCultureIgnoreCase);
				// Values that are not IComparable count as equal, so the next key decides.
				default:
					var ca = a as IComparable;
					if (ca != null)
					{
						return ca.CompareTo(b);
					}
					else
					{
						return 0;
					}
			}
		}

		class ColumnInfo
		{
			public GridViewColumnLT Column;
			public PropertyInfo Property;
		}

		Dictionary<string, PropertyInfo> _PropertyMap = new Dictionary<string, PropertyInfo>();
		List<ColumnInfo> _SortOrder = new List<ColumnInfo>();

		public SortableListView()
		{
			AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnClicked));
			Loaded += new RoutedEventHandler(SortableListView_Loaded);
		}

		void SortableListView_Loaded(object sender, RoutedEventArgs e)
		{
			// Only the first column already marked with a sort becomes the initial key. Later
			// marked columns are reset, so the list starts with at most one key.
			if (_SortOrder.Count == 0)
			{
				var ctrled = false;
				if (View is GridView)
				{
					foreach (var c1 in (View as GridView).Columns)
					{

						var c = c1 as GridViewColumnLT;
						if (c != null)
						{
							if (ctrled)
							{
								c.Sort = GridViewColumnLT.SortOrder.None;
							}
							else if (c.Sort != GridViewColumnLT.SortOrder.None)
							{
								ctrled = true;
								PropertyInfo p;
								_PropertyMap.TryGetValue(c.PropertyName, out p);
								_SortOrder.Add(new ColumnInfo() { Column = c, Property = p });
							}
						}
					}
				}
			}
			SortDisplayItems();
		}

		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);
			if (ItemType == null && newValue != null)
			{
				var ct = FindCollectionType(newValue.GetType());
				if (ct != null)
				{
					ItemType = ct;
				}
			}
			SortDisplayItems();
		}

		Type FindCollectionType(Type type)
		{
			// Walks the base types so classes derived from ObservableCollection are recognised.
			// The first generic argument is the element type.
			while (type != null && type.Name != "ObservableCollection`1")
			{
				type = type.BaseType;   // maybe derived from?
			}

			if (type != null)
				foreach (Type t in type.GetGenericArguments())
				{
					return t;
				}

			return null;
		}

		void MapProperties(Type t)
		{
			_PropertyMap.Clear();
			foreach (var p in t.GetProperties())
			{
				_PropertyMap[p.Name] = p;
			}
			// Existing keys are rebound to the new type's properties. A key whose name is absent
			// keeps its old property.
			if (_SortOrder != null)
			{
				foreach (var c in _SortOrder)
				{
					PropertyInfo property;
					if (_PropertyMap.TryGetValue(c.Column.PropertyName, out property))
					{
						c.Property = property;
					}
				}
			}
		}

		public StringBuilder GetTabDelimitedHeaders()
		{
			var sb = new StringBuilder();
			var gv = View as GridView;
			if (gv != null)
			{
				for (var i = 0; i < gv.Columns.Count; i++)
				{
					var col = gv.Columns[i] as GridViewColumnLT;
					if (col != null)
					{
						// Each header is followed by a tab, the last one included. Columns that
						// are not GridViewColumnLT are left out.
						sb.Append(col.HeaderLT.Text + "\t");
					}
				}
			}
			sb.AppendLine(string.Empty);
			return sb;
		}
	}
}
