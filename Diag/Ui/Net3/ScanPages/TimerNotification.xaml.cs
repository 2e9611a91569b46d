/*
 * Notification window and its view model: the title comes from the app name, while the warning and
 * button texts come from the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	/// <summary>
	/// Interaction logic for TimerNotification.xaml
	/// </summary>
	public partial class TimerNotification : Window
	{
		public TimerNotification()
		{
			InitializeComponent();
		}
	}

	[Alvovio.Diag.Framework.Language.Localize]
	public class TimerNotificationVM : WindowViewModel<TimerNotification>
	{
		public string Title
		{
			get { return UiNames.ThisApp; }
		}

		public string Warning
		{
			get;
			set;
		}

		public string ButtonLabel
		{
			get;
			set;
		}

		public System.Windows.Input.ICommand ApplyCmd
		{
			get
			{
				return new RelayCommand(o =>
					{
						// DialogResult is set before closing, so a caller waiting on the dialog
						// sees true after the button press.
						View.DialogResult = true;
						CloseWindow();
					}
				);
			}
		}

		public TimerNotificationVM(string warning, string buttonLabel)
		{ 
			Warning = warning;
			ButtonLabel = buttonLabel;
		}
	}
}
