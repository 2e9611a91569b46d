using System;
using System.IO;
using System.Runtime.CompilerServices;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag
{
    /// <summary>
    /// The start: makes BrileRo the App, parses the command line, then runs either the silent
    /// collection (quiet or report-folder option) or the main window. Only ShowMainWindow names
    /// WPF types, so the silent path runs where WPF does not (Mono).
    /// </summary>
    public static partial class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += Alvovio.Help.Startup.UnhandledExceptionHandler.Handle;
            CmdLine cmdline = Start(args);

            int result = 0;
            if (!BrileRo.Current.IsUiDisplayed())
                result = CollectSilent(cmdline);
            else
                ShowMainWindow(cmdline);
            // The Ipc servers shut down their client processes (IpcClient64), whose listening threads would keep the program.
            CommonEvents.DoDuringAppShutdown();
            return result;
        }

        /// <summary>
        /// BrileRo becomes App.Current on first use; the parsed command line goes into the Globals
        /// that App.Current reads.
        /// </summary>
        public static CmdLine Start(string[] args)
        {
            App app = BrileRo.Current;
            CmdLine cmdline = new BrileRoCmdLine(args);
            new BrileRoProperties(cmdline);
            SdFactory.Register<IUiProperties, Alvovio.Help.UI.UiProperties>(TranslationContext.Local);
            return cmdline;
        }

        /// <summary>
        /// Start-up collection, then RunSilent; the report is saved as .sdbz in
        /// BrileRo.DefaultSaveFolder (the Evt folder when given). LstProds, DebugState and Help run
        /// no scan and save nothing; DebugState sets the plug-ins' debug logging (StartupDebug).
        /// </summary>
        public static int CollectSilent(CmdLine cmdline)
        {
            BrileRoProperties.Current.IsSilent = true;
            SdMessageBox.IsDisplayedByConsole = true;

            StartupSymHelp startup = new StartupSymHelp(cmdline);
            startup.Init();
            startup.DoInitialDataCollection();
            if (App.Current.Sdb == null)
            {
                Console.Error.WriteLine("Unable to create the report database.");
                return 1;
            }

            if (cmdline.IsCmdLineOption(CmdLineOption.LstProds))
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    foreach (SdProd prod in SdProd.LookupDisplayedProducts(db))
                    {
                        Console.WriteLine(prod.ShortName);
                    }
                }
            }

            BrileRo.Current.CollectDataSilent();

            if (startup.RunMode == RunMode.DebugCommand)
            {
                // DebugState switches the debug logging of every plug-in: on with EnableDebug, else off.
                new Alvovio.Diag.Ui.StartupDebug().Run(cmdline.GetCmdOption<string>(CmdLineOption.debuglog));
            }

            if (cmdline.IsAnyCmdLineOption(CmdLineOption.LstProds, CmdLineOption.DebugState, CmdLineOption.Help))
            {
                return 0;
            }

            string saveFilepath = Path.Combine(BrileRo.DefaultSaveFolder, App.Current.GetSaveFilename());
            DbFileSave.Save(App.Current.Sdb.FileNameInTemp, saveFilepath, null);
            Console.WriteLine(saveFilepath);
            return File.Exists(saveFilepath) ? 0 : 1;
        }

        /// <summary>
        /// The window path (Windows only), beside BrileRoUi3 (ProgramWindow.cs).
        /// </summary>
        static partial void ShowMainWindow(CmdLine cmdline);
    }
}
