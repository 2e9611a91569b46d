using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
	public partial class SymHelpStatusBar : UserControl
	{
		public static readonly DependencyProperty StatusTextProperty = DependencyProperty.Register("StatusText", typeof(string), typeof(SymHelpStatusBar));
		public string StatusText
		{
			get { return (string)GetValue(StatusTextProperty); }
			set { SetValue(StatusTextProperty, value); }
		}

		public static readonly DependencyProperty LogoSourceProperty = DependencyProperty.Register("LogoSource", typeof(string), typeof(SymHelpStatusBar) , new PropertyMetadata("/Alvovio;component/Images/alvovio_footer_144DPI.png"));
		public string LogoSource
		{
			get { return (string)GetValue(LogoSourceProperty); }
			set { SetValue(LogoSourceProperty, value); }
		}

		/// <summary>
		/// Tests the NIS bit with a mask, so combined brand values also count; any exception while
		/// reading the brand gives false.
		/// </summary>
		public bool IsConsumerMode
		{
			get 
			{ 
				try
				{
					return ((Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode & Alvovio.Help.ProductBrand.NIS) == Alvovio.Help.ProductBrand.NIS);
				}
				catch
				{
					return false;
				}
			}
		}

		private void UiBrandChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "UiProductDisplayMode")
			{
				UpdateBrandLogo();
			}
		}

		/// <summary>
		/// Each brand has its own footer image path; only the consumer brand gets the horizontal
		/// logo.
		/// </summary>
		private void UpdateBrandLogo()
		{
			if(IsConsumerMode)
			{
				LogoSource = "/Alvovio;component/Images/Selsarex_Horiz.png";
			}
			else
			{
				LogoSource = "/Alvovio;component/Images/alvovio_footer_144DPI.png";
			}
		}

		public SymHelpStatusBar()
		{
			InitializeComponent();
			
			// Subscribes for later brand changes; the immediate UpdateBrandLogo call covers the
			// brand already set.
			if(Alvovio.Help.UI.UiProperties.Current != null)
			{
				Alvovio.Help.UI.UiProperties.Current.PropertyChanged += UiBrandChanged;
			}
			UpdateBrandLogo();
			Loaded += StatusBarLoaded;
			Unloaded += StatusBarUnloaded;
		}

		/// <summary>
		/// Attaches again (once) when the control is shown again, and catches up on a brand change
		/// made while it was unloaded.
		/// </summary>
		private void StatusBarLoaded(object sender, RoutedEventArgs e)
		{
			if (Alvovio.Help.UI.UiProperties.Current != null)
			{
				Alvovio.Help.UI.UiProperties.Current.PropertyChanged -= UiBrandChanged;
				Alvovio.Help.UI.UiProperties.Current.PropertyChanged += UiBrandChanged;
			}
			UpdateBrandLogo();
		}

		/// <summary>
		/// Detaches, so the UiProperties.Current reference no longer keeps an unloaded control alive.
		/// </summary>
		private void StatusBarUnloaded(object sender, RoutedEventArgs e)
		{
			if (Alvovio.Help.UI.UiProperties.Current != null)
			{
				Alvovio.Help.UI.UiProperties.Current.PropertyChanged -= UiBrandChanged;
			}
		}

		/// <summary>
		/// The finalizer unsubscribes, but while the handler is attached the UiProperties.Current
		/// reference keeps this control alive, so it runs only after Unloaded has detached it.
		/// </summary>
		~SymHelpStatusBar()
		{
			if (Alvovio.Help.UI.UiProperties.Current != null)
			{
				Alvovio.Help.UI.UiProperties.Current.PropertyChanged -= UiBrandChanged;
			}
		}
	}
}
