/*
 * Sends each message either to a WPF message box or, when the framework reports console display,
 * to console output.
 */
namespace Alvovio.Diag.Ui.Net3
{
	using System.Text;
	using System.Windows;

	/// <summary>
	/// Use instead of System.Windows.MessageBox when the EXE might be a
	/// console application.  In that case the text is written to STDOUT
	/// instead of being shown in a window.
	/// </summary>
	public static class SdMessageBox
	{
		public static MessageBoxResult Show(string text)
		{
			// Each overload reads the same framework flag on every call, so a change to it applies
			// from the next message.
			if (Alvovio.Diag.Framework.SdMessageBox.IsDisplayedByConsole == false)
			{
				return System.Windows.MessageBox.Show(text);
			}
			return WriteLine(text);
		}

		public static MessageBoxResult Show(string text, string caption)
		{
			if (Alvovio.Diag.Framework.SdMessageBox.IsDisplayedByConsole == false)
			{
				return System.Windows.MessageBox.Show(text, caption);
			}
			return WriteLine(caption, text);
		}

		public static MessageBoxResult Show(
			string text,
			string caption,
			MessageBoxButton buttons)
		{
			if (Alvovio.Diag.Framework.SdMessageBox.IsDisplayedByConsole == false)
			{
				return System.Windows.MessageBox.Show(text, caption, buttons);
			}
			return WriteLine(caption, text);
		}

		public static MessageBoxResult Show(
			string text,
			string caption,
			MessageBoxButton buttons,
			MessageBoxImage icon)
		{
			if (Alvovio.Diag.Framework.SdMessageBox.IsDisplayedByConsole == false)
			{
				return System.Windows.MessageBox.Show(text, caption, buttons, icon);
			}
			return WriteLine(caption, text);
		}

		/// <summary>
		/// Writes each part on its own line, caption before text. Buttons and icon are ignored and
		/// OK is always returned, so on the console a question gets the affirmative answer.
		/// </summary>
		private static MessageBoxResult WriteLine(params string[] texts)
		{
			var text = new StringBuilder();
			foreach (string s in texts)
			{
				text.AppendLine(s);
			}
			System.Console.Write(text.ToString());
			return MessageBoxResult.OK;
		}
	}
}
