/*
 * Window that shows save progress. Closing it and pressing its button both ask the SavingViewModel
 * in DataContext to cancel. The second namespace block holds two pings. SdbzSaveError sends as
 * soon as it is constructed. SdbzSize sends only when SendPing is given a size, which it adds as a
 * SizeInBytes parameter.
 */
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for Saving.xaml
    /// </summary>
    public partial class Saving : Window
    {
        public Saving()
        {
            InitializeComponent();
            // Closing also fires when the view model closes the window after the save completes.
            // CancelAsync on a finished worker only sets a flag.
            Closing += Saving_Closing;
        }

        private void Saving_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (DataContext as SavingViewModel).Cancel();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SavingViewModel).Cancel();
        }
    }
}

namespace Alvovio.Diag.Ui.Net3
{
    class SdbzSaveError : Alvovio.Help.Ping
    {
        public static void SendPing()
        {
            new SdbzSaveError();
        }
        internal SdbzSaveError()
        {
            this.Module = "SdbzSaveError";
            Send();
        }
    }
    class SdbzSize : Alvovio.Help.Ping
    {
        internal SdbzSize()
        {
            this.Module = "SdbzSize";
        }

        internal void SendPing(long size)
        {
            this.ParameterList.Add(new Alvovio.Diag.Framework.Parameter("SizeInBytes", size.ToString()));
            Send();
        }
    }
}
