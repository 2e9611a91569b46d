using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Help.DC;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// The displayed application: the report it shows, its products, the tools menu items the
    /// plug-ins add, and a reboot the user agreed to. AppUi3 is the WPF one.
    /// </summary>
    public abstract class AppUi : UiPropertyChange
    {
        public enum Button
        {
            ScanForThreats,
            LoadPointEx,
            SPE
        }

        public enum RebootType
        {
            None,
            Normal,
            Custom,
            AgentTools,
            ComputerTuneUp,
            SafeModeWithNetwork,
            SdtRemove,
            RebootRemove,
            SelsarexCleanup,
            SpeRootKit,
            RootkitScan,
            AfterInitialPage,
            From_RootkitScan
        }

        public static AppUi Current { get; set; }

        public RebootType RebootState { get; private set; }

        public List<ICustomMenuItems> ToolsMenuItems { get; } = new List<ICustomMenuItems>();

        public List<Product> SelectedProducts { get; set; } = new List<Product>();

        public event EventHandler<FilterProductEventArgs> FilterProductList;

        public abstract void Navigate(string button_name, string subcommand = null);

        public virtual void OnReportOpened() { }

        protected virtual bool OnReportClosing()
        {
            return true;
        }

        /// <summary>
        /// Closes the report shown and shows the one whose database copy is sdbInTemp (read-only).
        /// </summary>
        public bool OpenReport(string sdbInTemp, string originalFile)
        {
            if (!OnReportClosing())
                return false;
            var sdb = new Alvovio.Help.DC.SdbFile(true);
            sdb.ReadAsSecondary(sdbInTemp, originalFile);
            App.Current.Sdb = sdb;
            OnReportOpened();
            return true;
        }

        /// <summary>
        /// The products of the report shown, with their translated names.
        /// </summary>
        public List<Product> ReadProductList()
        {
            var list = new List<Product>();
            using (Db db = App.Current.Sdb.OpenDb())
            using (DbLang dblang = App.Current.Sdb.OpenDbLang())
            {
                foreach (SdProd prod in SdProd.LookupDisplayedProducts(db))
                {
                    var product = new Product(prod);
                    product.SetTranslation(dblang, App.Current.Iso);
                    list.Add(product);
                }
            }
            return list;
        }

        public List<Product> ProductList { get { return ReadProductList(); } }

        public List<Product> InstalledProductList
        {
            get { return ProductList.FindAll(p => p.Status == Alvovio.Diag.Database.ProductStatus.Installed); }
        }

        public void OnFilterProductList(object sender, FilterProductEventArgs args)
        {
            FilterProductList.FireEvent(sender, args);
        }

        /// <summary>
        /// The report was collected by this run (none opened from a file).
        /// </summary>
        public bool IsSameSession()
        {
            return App.Current.CmdLine == null || App.Current.CmdLine.OpenFilename == null;
        }

        /// <summary>
        /// The report was collected on this computer.
        /// </summary>
        public bool IsSameMachine()
        {
            if (IsSameSession())
                return true;
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    string name = OsVarTbl.Get<string>(db, OsVarTbl.VarType.Environment, "COMPUTERNAME", (string)null);
                    return String.Equals(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for a reboot of the given kind (without asking when noPrompt); true when the
        /// reboot is set, and the caller then shuts the application down.
        /// </summary>
        public bool EnableReboot(RebootType type, bool noPrompt)
        {
            if (!noPrompt && SdMessageBox.Show(LtString.Format("RebootRequired_LT"), UiNames.ThisApp,
                System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
            {
                return false;
            }
            RebootState = type;
            BrileRo.Current.SetReboot(BrileRo.StatusReboot.InProgress);
            return true;
        }

        public void ClearReboot()
        {
            RebootState = RebootType.None;
            BrileRo.Current.SetReboot(BrileRo.StatusReboot.No);
        }

        /// <summary>
        /// Saves the report database into the archive saveFilepath, with the customer's details
        /// written into it first.
        /// </summary>
        public void Save(string srcfileInTemp, string saveFilepath, CustomerInfo cInfo, ProgressCallbackFn progress = null)
        {
            if (cInfo != null)
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    cInfo.Write(db);
                }
            }
            DbFileSave.Save(srcfileInTemp, saveFilepath, progress);
        }

        /// <summary>
        /// Ends the application; with a reboot set, Windows restarts.
        /// </summary>
        public virtual void Shutdown()
        {
            if (OnReportClosing())
            {
                if (RebootState != RebootType.None)
                    Alvovio.Diag.Framework.Win.SdRebooter.ExitWindows();
                Environment.Exit(0);
            }
        }
    }
}
