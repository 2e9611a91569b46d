/*
 * Puts up the application's message box and its progress box. BulletMessageBox builds its layout
 * in code and exposes its parts to the view model. ShowBox fills those parts: the title, an
 * optional status line, the translated text and one button per id. It then blocks in ShowDialog
 * until a button or the frame closes the window. UpdateText and the progress methods change parts
 * of the same window, and the static UpdateProgressBar sets any bar from another thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The message box window: a status line, the text, an optional progress bar and the buttons.
    /// </summary>
    public class BulletMessageBox : Window
    {
        /// <summary>
        /// Collapsed until ShowBox gets a status text; Progress below stays collapsed until
        /// ShowProgressBar.
        /// </summary>
        internal readonly TextBlock StatusText = new TextBlock { FontWeight = FontWeights.Bold, Visibility = Visibility.Collapsed };
        internal readonly TextBlock Text = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 500, Margin = new Thickness(0, 5, 0, 10) };
        internal readonly ProgressBar Progress = new ProgressBar { Height = 16, Visibility = Visibility.Collapsed, Margin = new Thickness(0, 0, 0, 10) };
        internal readonly StackPanel Buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

        public BulletMessageBox()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 300 };
            panel.Children.Add(StatusText);
            panel.Children.Add(Text);
            panel.Children.Add(Progress);
            panel.Children.Add(Buttons);
            Content = panel;
        }
    }

    /// <summary>
    /// The application's message box (SdFactory TCustomMessageBox / TCustomMessageProgressBox):
    /// texts are text ids, translated; Show returns the id of the button clicked, or null when the
    /// box is closed otherwise.
    /// </summary>
    public class BulletMessageBoxVM : WindowViewModel<BulletMessageBox>, TCustomMessageProgressBox
    {
        /// <summary>
        /// The id of the button that closed the last ShowBox, or null.
        /// </summary>
        private string _Clicked;

        public event EventHandler Closing;

        public BulletMessageBoxVM()
        {
            // Any close of the window, by a button or by its frame, is passed on as this view
            // model's Closing event.
            View.Closing += (s, e) => Closing.FireEvent(this, EventArgs.Empty);
        }

        public string Show(string text, string caption, params string[] buttons)
        {
            return ShowBox(null, text, caption, buttons);
        }

        public string Show(Enum status, string statustext, string text, params string[] buttons)
        {
            return ShowBox(statustext, text, UiNames.ThisApp, buttons);
        }

        string ShowBox(string statustext, string text, string caption, string[] buttons)
        {
            View.Title = caption == null ? UiNames.ThisApp : LtStringEx.Translate(caption);
            if (!string.IsNullOrEmpty(statustext))
            {
                View.StatusText.Text = LtStringEx.Translate(statustext);
                View.StatusText.Visibility = Visibility.Visible;
            }
            View.Text.Text = LtStringEx.Translate(text);
            // Clearing drops the buttons of an earlier ShowBox on the same box.
            View.Buttons.Children.Clear();
            foreach (string id in buttons)
            {
                // A copy of id for the click handler below.
                string button_id = id;
                var button = new Button { Content = LtStringEx.Translate(id), MinWidth = 75, Margin = new Thickness(5, 0, 0, 0) };
                button.Click += (s, e) => { _Clicked = button_id; CloseWindow(); };
                View.Buttons.Children.Add(button);
            }
            // Reset before the window opens, so that a click from an earlier ShowBox is not
            // returned when this one is closed by its frame.
            _Clicked = null;
            View.ShowDialog();
            return _Clicked;
        }

        public void UpdateText(string text)
        {
            View.Text.Text = LtStringEx.Translate(text);
        }

        public void ShowProgressBar()
        {
            View.Progress.Visibility = Visibility.Visible;
        }

        public void ProgressChanged(int progress)
        {
            // A percentage: 40 puts the bar at 40 of 100.
            ProgressChanged(progress, 100);
        }

        public void ProgressChanged(int progress, int maxValue)
        {
            View.Progress.Maximum = maxValue;
            View.Progress.Value = progress;
        }

        /// <summary>
        /// Sets bar to pos of range, on the bar's own thread; ulong.MaxValue (an error report)
        /// leaves it unchanged.
        /// </summary>
        public static void UpdateProgressBar(ulong pos, ulong range, ProgressBar bar)
        {
            // A null bar or a zero range leaves nothing to set.
            if (bar == null || pos == ulong.MaxValue || range == 0)
                return;
            // BeginInvoke queues the update on the bar's dispatcher and returns at once, so a
            // worker thread can call this without waiting for the UI.
            bar.Dispatcher.BeginInvoke(new Action(() =>
            {
                bar.Maximum = range;
                // pos is capped at range: pos 150 with range 100 shows a full bar at 100.
                bar.Value = Math.Min(pos, range);
            }));
        }
    }
}
