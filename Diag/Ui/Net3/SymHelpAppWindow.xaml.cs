/*
 * The main application window exposes menus, navigation pages, the selected page, an overlay and
 * status text as dependency properties for its XAML to bind. A close request first goes to an open
 * overlay's view model, which may veto it; in the NIS display mode it is handed to shutdown
 * subscribers instead. On load, the window's starting rectangle is measured in device pixels and
 * matched to a monitor. The window is then moved and shrunk to fit inside that monitor's working
 * area, and each resulting value is logged.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using System.Collections.Generic;

namespace Alvovio.Diag.Ui.Net3
{
	public partial class SymHelpAppWindow : Window
	{
		public SymHelpAppWindow()
		{
			InitializeComponent();

			this.Title = Alvovio.Help.UiNames.ThisApp;
		}

		public static readonly DependencyProperty MenusProperty = DependencyProperty.Register("Menus", typeof(ICollection<SdMenuItem>), typeof(SymHelpAppWindow));
		public ICollection<SdMenuItem> Menus
		{
			get { return (ICollection<SdMenuItem>)GetValue(MenusProperty); }
			set { SetValue(MenusProperty, value); }
		}

		public static readonly DependencyProperty PagesProperty = DependencyProperty.Register("Pages", typeof(ICollection<NavBarPage>), typeof(SymHelpAppWindow));
		public ICollection<NavBarPage> Pages
		{
			get { return (ICollection<NavBarPage>)GetValue(PagesProperty); }
			set { SetValue(PagesProperty, value); }
		}

		/// <summary>
		/// Binds two-way by default, so a page chosen in the UI flows back to the bound source
		/// without setting Mode in XAML.
		/// </summary>
		public static readonly DependencyProperty SelectedPageProperty = DependencyProperty.Register("SelectedPage", typeof(NavBarPage), typeof(SymHelpAppWindow), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public NavBarPage SelectedPage
		{
			get { return (NavBarPage)GetValue(SelectedPageProperty); }
			set { SetValue(SelectedPageProperty, value); }
		}

		/// <summary>
		/// The keys are private, so only AddNewVersionNotification can set these values, and
		/// nothing in this class turns the notification off again.
		/// </summary>
		static readonly DependencyPropertyKey ShowNewVersionNotificationProperty = DependencyProperty.RegisterReadOnly("ShowNewVersionNotification", typeof(bool), typeof(SymHelpAppWindow), new PropertyMetadata(false));
		static readonly DependencyPropertyKey NewVersionCommandProperty = DependencyProperty.RegisterReadOnly("NewVersionCommand", typeof(ICommand), typeof(SymHelpAppWindow), new PropertyMetadata());
		/// <summary>
		/// The command is stored before the flag is raised, so anything that reacts to the flag
		/// already finds the command set.
		/// </summary>
		public void AddNewVersionNotification(ICommand command)
		{
			SetValue(NewVersionCommandProperty, command);
			SetValue(ShowNewVersionNotificationProperty, true);
		}

		public static readonly DependencyProperty OverlayProperty = DependencyProperty.Register("Overlay", typeof(object), typeof(SymHelpAppWindow));
		public object Overlay
		{
			get { return GetValue(OverlayProperty); }
			set { SetValue(OverlayProperty, value); }
		}

		public static readonly DependencyProperty StatusBarTextProperty = DependencyProperty.Register("StatusBarText", typeof(string), typeof(SymHelpAppWindow));
		public string StatusBarText
		{
			get { return (string)GetValue(StatusBarTextProperty); }
			set { SetValue(StatusBarTextProperty, value); }
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only an overlay that is a FrameworkElement whose DataContext implements
			// IOverlayViewModel is consulted. Any other FrameworkElement overlay lets the close
			// proceed and skips the NIS check below.
			if (Overlay is FrameworkElement)
			{
				var ovl = (Overlay as FrameworkElement).DataContext as IOverlayViewModel;
				if (ovl != null)
				{
					// A confirmed exit closes the overlay and lets the window close; a refusal
					// cancels the close and keeps both open.
					if (ovl.ConfirmExit())
					{
						AppUi3.Current.CloseOverlay(ovl);
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
			else if (Alvovio.Help.UI.UiProperties.Current.UiProductDisplayMode == Alvovio.Help.ProductBrand.NIS && Alvovio.Diag.Framework.ApplicationShutdownRequestedEventPublisher.SubscriberCount > 0)
			{
				// In NIS mode with at least one subscriber, the close is cancelled and the request
				// is sent to the subscribers instead.
				e.Cancel = true;
				Alvovio.Diag.Framework.ApplicationShutdownRequestedEventPublisher.SendEvent(this);
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			//make sure our starting rectangle is inside the working area of a monitor
			Matrix toDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
			// Left and Top are in device-independent units, while Screen.FromRectangle works in
			// pixels. At 144 DPI the factor is 1.5, so a Left of 100 becomes 150.
			Point devTopLeft = toDevice.Transform(new Point(this.Left, this.Top));
			Point devBottomRight = toDevice.Transform(new Point(this.Left + this.ActualWidth, this.Top + this.ActualHeight));
			// The casts truncate, so fractional pixel coordinates are rounded toward zero.
			System.Drawing.Rectangle rect = System.Drawing.Rectangle.FromLTRB((int)devTopLeft.X, (int)devTopLeft.Y, (int)devBottomRight.X, (int)devBottomRight.Y);
			Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Starting window dimensions: " + rect.ToString());

			// Screen.FromRectangle picks the monitor that holds most of the rectangle, or the
			// nearest one if none holds it. If no screen comes back, the position and size stay
			// unchanged.
			System.Windows.Forms.Screen scr = System.Windows.Forms.Screen.FromRectangle(rect);
			if (scr != null)
			{
				//get the screen area that we're going to look inside
				PresentationSource source = PresentationSource.FromVisual(this);
				// The working area is converted back to device-independent units so it can be
				// compared with Left, Top, Width and Height.
				Point topLeft = source.CompositionTarget.TransformFromDevice.Transform(new Point(scr.WorkingArea.Left, scr.WorkingArea.Top));
				Point bottomRight = source.CompositionTarget.TransformFromDevice.Transform(new Point(scr.WorkingArea.Right, scr.WorkingArea.Bottom));
				Rect monitorBounds = new Rect(topLeft, bottomRight);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Screen working area: " + monitorBounds.ToString());

				//set our default width&height to our min size or the screen area
				double width = Math.Min(this.ActualWidth, monitorBounds.Width);
				// Each dimension is capped to the working area; for example, a window 1400 wide on
				// a 1280 wide area gets a width of 1280.
				double height = Math.Min(this.ActualHeight, monitorBounds.Height);

				//initialize to the given position
				double left = Math.Max(this.Left, monitorBounds.Left);
				double top = Math.Max(this.Top, monitorBounds.Top);

				//correct the dimensions to fit in the given monitor
				this.Left = Math.Min(left, monitorBounds.Right - width);
				// Together with the Left line above, this first clamps to the top-left edge and
				// then pulls back from the right and bottom edges. For example, a 0..1280 area
				// with width 800 and Left 900 keeps left at 900, then sets Left = min(900, 1280 -
				// 800) = 480.
				this.Top = Math.Min(top, monitorBounds.Bottom - height);

				//cut down on the min size to keep us from going off the edge
				this.MinWidth = Math.Min(this.MinWidth, width);
				// WPF lets MinWidth and MinHeight override a smaller Width and Height. Without
				// lowering them, a window whose minimum exceeds the working area would still lay
				// out larger than the screen.
				this.MinHeight = Math.Min(this.MinHeight, height);

				//finally set the actual startup size
				this.Width = width;
				// Width and Height are set explicitly, replacing the measured size for the rest of
				// the session.
				this.Height = height;
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set Left to: " + this.Left);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set Top to: " + this.Top);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set MinWidth to: " + this.MinWidth);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set MinHeight to: " + this.MinHeight);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set Width to: " + width);
				Alvovio.Diag.Framework.DebugLog.Current.Write(Alvovio.Diag.Framework.DebugLog.EntryType.Launch, "Set Height to: " + height);
			}
		}

	}
}
