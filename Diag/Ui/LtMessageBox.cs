/*
 * Shows a message given by text ids, translated into the display language. The overloads that
 * return a DialogResult fill in their defaults (no caption, an OK button) and end in the one that
 * hands the translated text and caption to SdMessageBox.Show. The overloads with button ids build
 * their own window in ShowButtons and return the id of the button clicked. When
 * SdMessageBox.IsDisplayedByConsole is set, the caption and text go to the console instead of a
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// A message box whose texts are text ids, translated into the display language. The forms
    /// with button ids return the id of the button clicked (null when the box is closed).
    /// </summary>
    public static class LtMessageBox
    {
        public static DialogResult Show(string ltid)
        {
            // A null caption is replaced by the application name in Caption.
            return Show(ltid, (string)null);
        }

        public static DialogResult Show(string ltid, string caption)
        {
            return Show(ltid, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string ltid, MessageBoxButtons buttons)
        {
            return Show(ltid, null, buttons);
        }

        public static DialogResult Show(string ltid, string caption, MessageBoxButtons buttons)
        {
            return SdMessageBox.Show(LtStringEx.Translate(ltid), Caption(caption), buttons);
        }

        public static string Show(string ltid, string caption, params string[] buttons)
        {
            // No status is passed, so the window has no bold status line.
            return ShowButtons(null, LtStringEx.Translate(ltid), Caption(caption), buttons);
        }

        /// <summary>
        /// The text ltid with its parameter arg, under the status of the message.
        /// </summary>
        public static string Show(SdRptTbl.StatusType status, string ltid, string arg, params string[] buttons)
        {
            // arg is put into the text of ltid before it is translated, and the caption is always
            // the application name. The status travels as its name and is translated in
            // ShowButtons as that name plus "_LT".
            return ShowButtons(status.ToString(), LtStringEx.Translate(LtString.Format(ltid, arg)), UiNames.ThisApp, buttons);
        }

        static string Caption(string caption)
        {
            return caption == null ? UiNames.ThisApp : LtStringEx.Translate(caption);
        }

        static string ShowButtons(string status, string text, string caption, string[] buttons)
        {
            if (SdMessageBox.IsDisplayedByConsole)
            {
                System.Console.WriteLine(caption);
                System.Console.WriteLine(text);
                // Nothing is read from the console: the first button id counts as the answer, or
                // null when no buttons are given.
                return buttons.Length > 0 ? buttons[0] : null;
            }

            // Stays null when the window is closed by its frame and not by a button.
            string clicked = null;
            var window = new Window { Title = caption, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
                window.Owner = System.Windows.Application.Current.MainWindow;
            var panel = new StackPanel { Margin = new Thickness(10) };
            if (status != null)
                panel.Children.Add(new TextBlock { Text = LtStringEx.Translate(status + "_LT"), FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 500, Margin = new Thickness(0, 0, 0, 10) });
            var button_panel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            foreach (string id in buttons)
            {
                var button = new System.Windows.Controls.Button { Content = LtStringEx.Translate(id), Margin = new Thickness(5, 0, 0, 0), MinWidth = 75 };
                // Each loop pass has its own id, so each button's handler returns its own id.
                // Closing the window ends ShowDialog below.
                button.Click += (s, e) => { clicked = id; window.Close(); };
                button_panel.Children.Add(button);
            }
            panel.Children.Add(button_panel);
            window.Content = panel;
            window.ShowDialog();
            return clicked;
        }
    }
}
