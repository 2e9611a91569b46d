/*
 * Shows a small modal progress window while a caller's function runs on a BackgroundWorker, then
 * hands back that function's return value or its exception. ShowDialog builds the window, starts
 * the worker once the window has loaded, and blocks until the completion handler sets
 * DialogResult, which closes the window. The work function receives the worker so it can report
 * progress; the first report turns the indeterminate bar into a percentage bar.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// Runs work on a background worker behind a small modal progress window showing the text
    /// id given; ShowDialog returns when the work ends, and Result holds what it returned.
    /// </summary>
    public class QuickProgressVM<T>
    {
        private readonly string _TextId;
        private readonly Func<BackgroundWorker, T> _Work;

        public QuickProgressVM(string textId, Func<BackgroundWorker, T> work)
        {
            _TextId = textId;
            _Work = work;
        }

        public T Result { get; private set; }
        public Exception Error { get; private set; }

        public bool? ShowDialog()
        {
            var bar = new ProgressBar { Height = 16, Width = 300, IsIndeterminate = true, Margin = new Thickness(0, 10, 0, 0) };
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = LtStringEx.Translate(_TextId) });
            panel.Children.Add(bar);
            var window = new Window { Title = UiNames.ThisApp, Content = panel, SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (Application.Current != null && Application.Current.MainWindow != null)
                window.Owner = Application.Current.MainWindow;

            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            // The worker is passed in because ReportProgress is called on it, which works only
            // because WorkerReportsProgress is set above.
            worker.DoWork += (s, e) => e.Result = _Work(worker);
            worker.ProgressChanged += (s, e) =>
            {
                bar.IsIndeterminate = false;
                bar.Value = e.ProgressPercentage;
            };
            // Runs on the UI thread; setting DialogResult closes the window, so ShowDialog returns
            // true with Result set or false with Error set.
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null)
                    Error = e.Error;
                else
                    Result = (T)e.Result;
                window.DialogResult = e.Error == null;
            };
            // Starting on Loaded means the dialog is already showing when completion sets its
            // DialogResult.
            window.Loaded += (s, e) => worker.RunWorkerAsync();
            return window.ShowDialog();
        }
    }
}
