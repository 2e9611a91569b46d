using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Interaction logic for VersionStatus.xaml
	/// </summary>
	public partial class VersionStatus : UserControl
	{
		public VersionStatus() 
		{
			InitializeComponent();
			// Inner bindings read Product from this control. The outer DataContext is left alone
			// so that Product can be bound from the parent.
			LayoutRoot.DataContext = this;
		}
		/// <summary>
		/// No default value is registered, so Product is null until it is bound.
		/// </summary>
		public static readonly DependencyProperty ProductProperty = 
			DependencyProperty.Register("Product", typeof(HomePageLicense), typeof(VersionStatus));

		/// <summary>
		/// From the binding source 'MainWindow.Home' property.
		/// </summary>
		public HomePageLicense Product 
		{ 
			get { return (HomePageLicense)GetValue(ProductProperty); } 
			set { SetValue(ProductProperty, value); } 
		} 
	}
}
