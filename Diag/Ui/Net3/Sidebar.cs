/*
 * A collapsible panel control whose IsOpen property, true by default, drives two read-only
 * visibility properties that are always set to opposite values. Each change of IsOpen also raises
 * Expanded or Collapsed. ToggleCmd flips IsOpen, so a template can bind a button to it without
 * code-behind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
	[System.Windows.Markup.ContentProperty("Child")]
	public class Sidebar : Control
	{
		// Declare a dependency property 
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(Sidebar));

		public string Header
		{
			get { return (string)this.GetValue(HeaderProperty); }
			set { this.SetValue(HeaderProperty, value); }
		}

		public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(object), typeof(Sidebar));

		public object Child
		{
			get { return this.GetValue(ChildProperty); }
			set { this.SetValue(ChildProperty, value); }
		}

		/// <summary>
		/// The callback runs only when the value actually changes, so the default of true raises no
		/// Expanded event at startup. This default matches the initial ContentVisibility of
		/// Visible.
		/// </summary>
		public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Sidebar), new PropertyMetadata(true, new PropertyChangedCallback(IsOpenChanged)));

		public bool IsOpen
		{
			get { return (bool)this.GetValue(IsOpenProperty); }
			set { this.SetValue(IsOpenProperty, value); }
		}

		// Using a DependencyProperty as the backing store for ContentVisibility.  This enables animation, styling, binding, etc...
		internal static readonly DependencyPropertyKey ContentVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("ContentVisibility", typeof(Visibility), typeof(Sidebar), new PropertyMetadata(Visibility.Visible));

		// Using a DependencyProperty as the backing store for NoContentVisibility.  This enables animation, styling, binding, etc...
		internal static readonly DependencyPropertyKey NoContentVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("NoContentVisibility", typeof(Visibility), typeof(Sidebar), new PropertyMetadata(Visibility.Collapsed));

		/// <summary>
		/// The two keys are internal, so only code in this assembly can write the visibilities;
		/// here they are set as mirror images, one Visible and the other Collapsed.
		/// </summary>
		private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Sidebar c = d as Sidebar;
			bool newValue = (bool)e.NewValue;
			c.SetValue(ContentVisibilityPropertyKey, newValue ? Visibility.Visible : Visibility.Collapsed);
			c.SetValue(NoContentVisibilityPropertyKey, newValue ? Visibility.Collapsed : Visibility.Visible);

			if (newValue)
			{
				c.FireEvent(c.Expanded);
			}
			else
			{
				c.FireEvent(c.Collapsed);
			}
		}

		public event RoutedEventHandler Expanded;
		public event RoutedEventHandler Collapsed;

		/// <summary>
		/// Expanded and Collapsed are plain CLR events, not registered routed events, so they only
		/// reach direct subscribers; with no subscriber nothing is raised.
		/// </summary>
		void FireEvent(RoutedEventHandler evt)
		{
			if (evt != null)
			{
				evt(this, new RoutedEventArgs());
			}
		}
		public ICommand ToggleCmd
		{
			get
			{
				// Each read of the property builds a new command, and each one toggles the same
				// IsOpen value.
				return new RelayCommand((o) => { IsOpen = !IsOpen; });
			}
		}
	}
}
