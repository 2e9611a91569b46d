/*
 * A user control that exposes a header text, a filter collection and an item template as
 * dependency properties that XAML can bind. The static constructor builds the default item
 * template first, because it must exist before ItemTemplate is registered with it as the default
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net;

namespace Alvovio.Diag.Ui.Net3 {
	public partial class FilterList : UserControl {
		public FilterList() {
			InitializeComponent();
		}

		public String HeaderText {
			get { return (String) GetValue(HeaderTextProperty); }
			set { SetValue(HeaderTextProperty, value); }
		}
		public IEnumerable Filters {
			get { return (IEnumerable) GetValue(FiltersProperty); }
			set { SetValue(FiltersProperty, value); }
		}
		public DataTemplate ItemTemplate {
			get { return (DataTemplate) GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public static readonly DependencyProperty HeaderTextProperty =
			DependencyProperty.Register("HeaderText", typeof(String), typeof(FilterList));
		public static readonly DependencyProperty FiltersProperty =
			DependencyProperty.Register("Filters", typeof(IEnumerable), typeof(FilterList));
		public static readonly DependencyProperty ItemTemplateProperty;

		static DataTemplate _DefaultItemTemplate;
		/// <summary>
		/// The default template is one LtTextBlock per item. Its Text binds to the item's Text
		/// property and its Context is TechnicalFact. The template is static, so every FilterList
		/// without its own ItemTemplate shares it.
		/// </summary>
		static FilterList() {
			FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(LtTextBlock));
			textFactory.SetBinding(LtTextBlock.TextProperty, new Binding("Text"));
			textFactory.SetValue(LtTextBlock.ContextProperty, TranslationContext.TechnicalFact);
			_DefaultItemTemplate = new DataTemplate { VisualTree = textFactory };
			ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(FilterList),
				new PropertyMetadata(_DefaultItemTemplate));
		}
	}
}
