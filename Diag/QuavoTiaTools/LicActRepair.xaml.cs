/*
 * Code-behind for the LicActRepair window: it reads its view model from the DataContext, fixes the
 * window height and places the window relative to the application's main window.
 */
namespace Alvovio.Diag.QuavoTiaTools
{
    using System.Windows;
    using System.Windows.Controls;
    using Alvovio.Diag.Framework;
    using Alvovio.Diag.Ui;
    using static Alvovio.Diag.Framework.Language;
    using Alvovio.Help;
    using Alvovio.Help.Globals;
    using Alvovio.Diag.Storage;
    using Alvovio.Diag.Crl;
    using Alvovio.Diag.Crl.Actions;
    using Alvovio.Diag.Crl.CopyFiles;
    using Alvovio.Diag.Crl.GetFiles;
    using Alvovio.Diag.Crl.SDACrlRegister;
    using Db = Alvovio.Diag.Framework.Db;
    using Alvovio.Diag.Crl.SDACrlSvrVerId;
    using Alvovio.Diag.Crl.SDACrlSvrConfig;
    using Alvovio.Diag.Crl.SDACrlResourceMgr;
    using Alvovio.Diag.Utility;
    using Alvovio.Diag.Tables;
    using Alvovio.Diag.Crl.GetResourceMgr;
    using Alvovio.Diag.Crl.AMSMetadata;
    using Alvovio.Diag.Crl.AMSMetadata.v1._0;
    using Alvovio.Diag.Crl.ExecuteAction;
    using Alvovio.Diag.Crl.CreateTask;
    using Alvovio.Diag.Crl.SetKeyValue;
    using Alvovio.Diag.Crl.ExtractNA;
    using Alvovio.Diag.Crl.Github;
    using Alvovio.Diag.Crl.Github.Classes;
    using Alvovio.Diag.Framework.IO;
    using Alvovio.Diag.Ui.Net3;


    /// <summary>
    /// Interaction logic for LicActRepair.xaml
    /// </summary>
    public partial class LicActRepair : Window
    {
        /// <summary>
        /// The View Model
        /// </summary>
        private LicActRepairVM ViewModel
        {
            get
            {
                // The as-cast yields null when the DataContext is not a LicActRepairVM.
                return DataContext as LicActRepairVM;
            }
        }

        /// <summary>
        /// creates an instance of the LicActRepair class
        /// </summary>
        public LicActRepair()
        {
            InitializeComponent();
            
            this.Height = 275;
            // Manual startup location is needed so the Top and Left values set below are used.
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // Places the window a sixth of the main window's height below its top edge; this
            // requires Application.Current.MainWindow to be set. For example, main Top 100 and
            // Height 600 give Top 200.
            this.Top = Application.Current.MainWindow.Top + (Application.Current.MainWindow.Height / 6);
            // Centers the window horizontally on the main window. For example, main Left 0, main
            // Width 1000 and own Width 400 give Left 300.
            this.Left = Application.Current.MainWindow.Left + (Application.Current.MainWindow.Width / 2) - (this.Width / 2);
        }
    }
}
