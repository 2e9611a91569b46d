/*
 * Builds the agent's tools menu: a fixed tree of grouped entries, each pairing a label text id and
 * tooltip id with a FixAction whose delegate opens a dialog, runs a system command or a script, or
 * downloads and starts a tool. A private constructor, reached only through the lazily created
 * shared instance, copies every static group into the base class's menu list through
 * AddItemToMenuList, passing whether the AllTools command-line option is set. A last group is then
 * built from the downloaded fix list, keeping only fixes for the current language and Windows
 * version; each of these runs through a new DynamicFixEngine when chosen. The network and repair
 * entries hand ProcessWrapper chains, linked through Next, to a ProcessOutputVM dialog.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Products;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Alvovio.Diag.QuavoTiaTools
{
    internal sealed class AgentToolsMenu : ToolsMenuBase
    {
        /// <summary>
        /// Backing field for getInstance; stays null until the first access creates the one menu
        /// object.
        /// </summary>
        private static AgentToolsMenu atm;
        /// <summary>
        /// Builds the menu on first access and returns that same object on every later access, so
        /// the static lists are turned into menu items only once.
        /// </summary>
        public static AgentToolsMenu getInstance
        {
            get
            {
                if (atm == null)
                {
                    atm = new AgentToolsMenu();
                }
                return atm;
            }
        }

        /// <summary>
        /// Product id this menu reports through the base class's Product property.
        /// </summary>
        public override string Product { get { return "NPCTU"; } }

        /// <summary>
        /// Each of these ids is used both as the entry's label and as the Title passed to its
        /// dialog, so the two stay in step; they are declared above S_MENU_ITEMS because static
        /// initializers run in textual order, and the list reads them while it is built.
        /// </summary>
        static readonly string S_NT_NETSTAT = "NetstatToolMenu_LT";
        static readonly string S_NT_FILTER = "FilterToolMenu_LT";
        static readonly string S_NT_CONNECTION_LIST = "ConnectionListToolMenu_LT";
        static readonly string S_NT_WS_RESET = "WinsockResetToolMenu_LT";
        static readonly string S_NT_FLUSH_DNS = "Flush_DNS_LT";
        static readonly string S_NT_RESTORE_POINT = "CreateRestorePointToolMenu_LT";
        static readonly string S_NT_CLEAR_NETWORK_STACK = "Clear_Network_Stack_LT";
        static readonly string S_NT_LU_REPAIR = "LU_Repair_LT";
        /// <summary>
        /// Base address for every SysInternals download; each entry appends a bare file name to it,
        /// so the value must end with a slash (the default does). It is read once, when the type is
        /// initialized.
        /// </summary>
        static readonly string SysInternalsLocation = Alvovio.Help.Settings.ApplicationSettings.Get("SysInternalsLocation", "https://live.sysinternals.com/");

        /// <summary>
        /// Private so that getInstance is the only way in; the base constructor runs first.
        /// </summary>
        private AgentToolsMenu() : base()
        {
            // Starts from an empty list, so only what this constructor adds ends up in the menu.
            m_lstMenuItems = new List<CustomMenuItem>();

            // Read once and passed to every AddItemToMenuList call, so the static groups and the
            // dynamic group are filtered by the same flag.
            bool showAll = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.AllTools);

            // Called before any item is added to the list.
            SetInvalidMenuItems();

            // Groups are added in the order they are declared in S_MENU_ITEMS, which sets their
            // order in the menu.
            foreach (CustomMenuItemController customMenuItem in S_MENU_ITEMS)
            {
                AddItemToMenuList(customMenuItem, showAll, ref m_lstMenuItems);
            }

            // The fixes of the downloaded fix list come last, each run by the dynamic fix engine.
            CustomMenuItemController dynamicFixes = CreateDynamicFixesMenu();
            if (dynamicFixes != null)
            {
                // Only added when CreateDynamicFixesMenu found at least one matching fix.
                AddItemToMenuList(dynamicFixes, showAll, ref m_lstMenuItems);
            }
        }

        /// <summary>
        /// One entry per fix of the fix list for this language (or for every language) and this
        /// Windows version; null when there is no such fix (or no list).
        /// </summary>
        private static CustomMenuItemController CreateDynamicFixesMenu()
        {
            // Collects one entry per matching fix; the list becomes the sub-items of the group
            // returned at the end.
            var fixes = new List<CustomMenuItemController>();
            foreach (DynamicFixData fixData in DynamicFixDataLoader.GetDynamicFixData())
            {
                // A fix matches when its Iso is null or empty, or equals the app's Iso ignoring
                // case, and when it has no minimum major version or that minimum is at most the
                // running Windows major version; for example, a fix with Iso "de" and minimum 10
                // is kept under Iso "DE" on major version 10, but skipped on major version 6.
                if ((string.IsNullOrEmpty(fixData.Iso) || fixData.Iso.Equals(App.Current.Iso, System.StringComparison.OrdinalIgnoreCase)) &&
                    (fixData.MinimumOsMajorVersion == null || fixData.MinimumOsMajorVersion <= AgentScripts.GetWindowsMajorVersion()))
                {
                    // The fix's own MenuItem text becomes the label; the delegate captures this
                    // iteration's fixData, so each entry runs its own fix.
                    fixes.Add(new CustomMenuItemController(fixData.MenuItem, true)
                    {
                        FixAction = new FixAction()
                        {
                            fix = delegate()
                            {
                                // A new engine is made on every click, so no engine state carries
                                // over between runs or between fixes.
                                return new DynamicFixEngine { FixData = fixData }.ExecuteDynamicFix();
                            }
                        }
                    });
                }
            }
            // Returning null rather than an empty group lets the constructor leave the dynamic
            // group out of the menu.
            return fixes.Count > 0 ? new CustomMenuItemController("ToolMenuDynamicFixes_LT", true) { SubMenuItems = fixes } : null;
        }

        /// <summary>
        /// Six top-level groups (startup, fixes, network tools, misc, SysInternals, cleanup), built
        /// once when the type is initialized and shared by the one menu instance; the fix delegates
        /// do no work until an entry is chosen.
        /// </summary>
        private static readonly List<CustomMenuItemController> S_MENU_ITEMS = new List<CustomMenuItemController>
        {
            new CustomMenuItemController("ToolMenuStartup_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {
                    new CustomMenuItemController(S_NT_RESTORE_POINT, true)
                    {
                        // Opens a generic task dialog set up for a restore point; the dialog's
                        // ShowDialog result is the entry's result.
                        DescriptionID = "CreateRestorePointToolMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.CreateRestorePoint,
                            fix = delegate()
                            {
                                // TaskVM receives the task kind and the same id used for the entry
                                // label as its title.
                                var vm = ViewModelFactory.CreateViewModel<TaskVM>(new Dictionary<string, object>
                                {
                                    { "TaskType", TaskType.CreateRestorePoint },
                                    { "Title", S_NT_RESTORE_POINT }
                                });

                                return vm.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController("ShowHiddenItems_LT", true)
                    {
                        DescriptionID = "ShowHiddenItems_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.ShowHiddenFiles,
                            fix = delegate()
                            {
                                // Turns showing of hidden items on; the cleanup group's
                                // HideHiddenItems entry makes the same call with false.
                                return AgentScripts.SetShowHidden(true);
                            }
                        }
                    },
                    new CustomMenuItemController("RegistryBackupTitle_LT", true)
                    {
                        DescriptionID = "RegistryBackup_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.BackupRegistry,
                            fix = delegate()
                            {
                                // The registry backup dialog is created with no parameters and its
                                // result is returned as is.
                                var vm = ViewModelFactory.CreateViewModel<RegistryBackupVM>(new Dictionary<string, object>());
                                return vm.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController("SubInACL_Install_LT", true)
                    {
                        DescriptionID = "SubInACL_Install_Tooltip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Subinacl,
                            fix = delegate()
                            {
                                // Installs the SubInACL tool; the fixes group's
                                // SubInACL_Create_File entry and the cleanup group's
                                // SubInACL_Remove entry work with the same SubInACL class.
                                return SubInACL.DownloadAndInstall();
                            }
                        }
                    }

                }
            },
            new CustomMenuItemController("ToolMenuFixes_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {
                    new CustomMenuItemController("ActivationError6_LT", true)
                    {
                        // The only entry in this list that also sets a Category on its FixAction.
                        DescriptionID = "ActivationError6_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.ActErr6,
                            Category = CategoryType.Activation,
                            fix = delegate()
                            {
                                return AgentScripts.ActivationError6();
                            }
                        }
                    },
                    new CustomMenuItemController("PasswordFixMenuItem_LT", true)
                    {
                        DescriptionID = "PasswordFixMenuItem_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.PasswordFix,
                            fix = delegate()
                            {
                                // Opens the IdSafeFixVM dialog with an empty parameter set and
                                // returns its result.
                                var vm = ViewModelFactory.CreateViewModel<IdSafeFixVM>(new Dictionary<string, object>());
                                return vm.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController("RemoveSelsarexItem_LT", true)
                    {
                        DescriptionID = "RemoveSelsarexItem_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.DeleteSelsarexDir,
                            fix = delegate()
                            {
                                // Delegates the whole fix to AgentScripts and returns its result.
                                return AgentScripts.RemoveSelsarexDirectory();
                            }
                        }
                    },
                        new CustomMenuItemController("UnlockEdge_LT", true)
                        {
                            DescriptionID = "UnlockEdge_ToolTip_LT",
                            FixAction = new FixAction()
                            {
                                Activity = UiActivityType.UnlockEdge,
                                fix = delegate()
                                {
                                    // Calls AgentScripts.RemoveEdgeRecoveryFiles and returns its
                                    // result.
                                    return AgentScripts.RemoveEdgeRecoveryFiles();
                                }
                            }
                        },
                    new CustomMenuItemController(S_NT_LU_REPAIR, true)
                    {
                        DescriptionID = "LU_Repair_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.LUFix,
                            IsRebootRequired = true,
                            fix = delegate()
                            {
                                // Runs the two-step chain from CreateLURepairProcessChain in an
                                // output dialog; EnableRestart is set because this FixAction is
                                // marked as needing a reboot.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", CreateLURepairProcessChain() },
                                    {"Title", S_NT_LU_REPAIR},
                                    {"EnableRestart", true}
                                });
                                // Whatever the dialog returns is the entry's result.
                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController("SubInACL_Create_File_LT", true)
                    {
                        DescriptionID = "SubInACL_Create_File_Tooltip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.CreateNTRepairFile,
                            fix = delegate()
                            {
                                // Has SubInACL write its command file and returns that call's
                                // result.
                                return SubInACL.CreateCommandFile();
                            }
                        }
                    },
                    new CustomMenuItemController("Clear_LU_Definitions_LT", true)
                    {
                        DescriptionID = "Clear_LU_Definitions_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.ClearLUDefinitions,
                            IsRebootRequired = true,
                            fix = delegate()
                            {
                                // Marked as needing a reboot, like the LU repair entry above.
                                return AgentScripts.ClearLUDefinitions();
                            }
                        }
                    },
                    new CustomMenuItemController("LicAct_Repair_LT", true)
                    {
                        DescriptionID = "LicAct_Repair_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.LicensingRepair,
                            IsRebootRequired = true,
                            fix = delegate()
                            {
                                // The title is passed as a literal equal to this entry's label id
                                // rather than through a shared constant.
                                var viewModel = ViewModelFactory.CreateViewModel<LicActRepairVM>(new Dictionary<string, object>
                                {
                                    {"Title", "LicAct_Repair_LT"},
                                    {"EnableRestart", true}
                                });
                                // The dialog's result is returned unchanged.
                                return viewModel.ShowDialog();
                            }
                        }
                    }
                }
            },
            new CustomMenuItemController("ToolMenuNetworkTools_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {
                    new CustomMenuItemController(S_NT_NETSTAT, true)
                    {
                        // This FixAction is the only one in the list created with IsEnabled set to
                        // false.
                        DescriptionID = "NetstatToolMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            IsEnabled = false,
                            Activity = UiActivityType.NetStat,
                            fix = delegate()
                            {
                                // Runs netstat with the argument string shown; the connection list
                                // entry below runs the same program with no arguments.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", new ProcessWrapper("%System%\\netstat.exe", "-senora") },
                                    {"Title", S_NT_NETSTAT}
                                });

                                // Returns whatever the output dialog returns once it is closed.
                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController(S_NT_FILTER, true)
                    {
                        DescriptionID = "FilterToolMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.FilterToolMenu,
                            fix = delegate()
                            {
                                // Runs fltmc with an empty argument string and shows its output.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", new ProcessWrapper("%System%\\fltmc.exe", string.Empty) },
                                    {"Title", S_NT_FILTER}
                                });

                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController(S_NT_CONNECTION_LIST, true)
                    {
                        DescriptionID = "ConnectionListToolMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.ConnectionToolMenu,
                            fix = delegate()
                            {
                                // Same program as the netstat entry, but with no arguments.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", new ProcessWrapper("%System%\\netstat.exe", string.Empty) },
                                    {"Title", S_NT_CONNECTION_LIST}
                                });

                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController(S_NT_WS_RESET, true)
                    {
                        DescriptionID = "WinsockResetToolMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.AleReset,
                            IsRebootRequired = true,
                            fix = delegate()
                            {
                                // A single winsock reset; EnableRestart is passed because this
                                // FixAction is marked as needing a reboot.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", new ProcessWrapper("%System%\\netsh.exe", "winsock reset") },
                                    {"Title", S_NT_WS_RESET},
                                    {"EnableRestart", true}
                                });

                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController(S_NT_FLUSH_DNS, true)
                    {
                        DescriptionID = "Flush_DNS_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.DnsFlush,
                            fix = delegate()
                            {
                                // The one-step DNS flush; the same command is also part of both
                                // process chains at the end of the class.
                                var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>{
                                    {"Process", new ProcessWrapper("%System%\\ipconfig.exe", "/flushdns") },
                                    {"Title", S_NT_FLUSH_DNS}
                                });
                                return viewModel.ShowDialog();
                            }
                        }
                    },
                    new CustomMenuItemController(S_NT_CLEAR_NETWORK_STACK, true)
                    {
                        DescriptionID = "Clear_Network_Stack_ToolTip_LT",
                        FixAction = new FixAction
                        {
                            Activity = UiActivityType.LUFix,
                            IsRebootRequired = true,
                            fix = delegate()
                            {
                                // The hosts file must be reset first; the process chain is only
                                // run when that reset returns true. This entry reports the same
                                // LUFix activity as the LU repair entry.
                                if(AgentScripts.ResetHostsFile())
                                {
                                    // Builds the five-command chain from
                                    // CreateClearNetworkStackProcessChain; EnableRestart matches
                                    // IsRebootRequired above.
                                    var viewModel = ViewModelFactory.CreateViewModel<ProcessOutputVM>(new Dictionary<string, object>
                                    {
                                        {"Process", CreateClearNetworkStackProcessChain() },
                                        {"Title", S_NT_CLEAR_NETWORK_STACK},
                                        {"EnableRestart", true}
                                    });

                                    // The dialog's own result is not passed on; once the chain
                                    // dialog has been shown, the entry reports true.
                                    viewModel.ShowDialog();
                                    return true;
                                }
                                // When the hosts reset fails, the user sees an error box and the
                                // entry returns an error result carrying its own text id, and no
                                // commands run.
                                LtMessageBox.Show("Clear_Network_Stack_Error_LT", UiNames.ThisApp, "Ok_LT");
                                return new AutofixResult().Error("AgentTool_User_Error_LT");
                            }
                        }
                    }
                }
            },
            new CustomMenuItemController("ToolMenuMisc_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {
                    new CustomMenuItemController("SFC_LT", true)
                    {
                        DescriptionID = "SFC_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.SfcScan,
                            fix = delegate()
                            {
                                // Calls AgentScripts.RunSfc and returns its result.
                                return AgentScripts.RunSfc();
                            }
                        }
                    },
                    new CustomMenuItemController("DisableAutorun_LT", true)
                    {
                        DescriptionID = "DisableAutorun_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.DisableAutoRun,
                            fix = delegate()
                            {
                                // Calls AgentScripts.DisableAutorun and returns its result.
                                return AgentScripts.DisableAutorun();
                            }
                        }
                    },
                    new CustomMenuItemController("WinDbg_LT", true)
                    {
                        DescriptionID = "WinDbg_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Windbg,
                            fix = delegate()
                            {
                                // Hands off to WinDbgLauncher.Launch and returns its result.
                                return WinDbgLauncher.Launch();
                            }
                        }
                    }
                }
            },
            new CustomMenuItemController("ToolMenuSysInternals_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {
                    new CustomMenuItemController("SysInternalsAutoruns_LT", true)
                    {
                        DescriptionID = "SysInternalAutoruns_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Autoruns,
                            fix = delegate()
                            {
                                // Each SysInternals entry downloads one file from
                                // SysInternalsLocation plus its file name, for example the default
                                // base plus "autoruns.exe"; only the three booleans vary between
                                // these entries, and the same fourth-position string is passed to
                                // each one.
                                return new DownloadAndExecute("SysInternalsAutoruns_LT", SysInternalsLocation + "autoruns.exe", "autoruns.exe", null, "Microsoft Corporation", false, false, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("SysInternalsProcExp_LT", true)
                    {
                        DescriptionID = "SysInternalProcExp_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Procexp,
                            fix = delegate()
                            {
                                // Same argument pattern as autoruns: first boolean false, second
                                // false, third true.
                                return new DownloadAndExecute("SysInternalsProcExp_LT", SysInternalsLocation + "procexp.exe", "procexp.exe", null, "Microsoft Corporation", false, false, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("SysInternalsTcp_LT", true)
                    {
                        DescriptionID = "SysInternalsTcp_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Tcpview,
                            fix = delegate()
                            {
                                // The only download here whose first boolean is true.
                                return new DownloadAndExecute("SysInternalsTcp_LT", SysInternalsLocation + "tcpview.exe", "tcpview.exe", null, "Microsoft Corporation", true, false, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("SysInternalsProcMon_LT", true)
                    {
                        DescriptionID = "SysInternalsProcMon_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Procmon,
                            fix = delegate()
                            {
                                // Same argument pattern as autoruns and procexp.
                                return new DownloadAndExecute("SysInternalsProcMon_LT", SysInternalsLocation + "procmon.exe", "procmon.exe", null, "Microsoft Corporation", false, false, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("SysInternalsSDelete_LT", true)
                    {
                        DescriptionID = "SysInternalsSDelete_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Sdelete,
                            fix = delegate()
                            {
                                // The second boolean is true here, as for coreinfo and the start
                                // menu package, unlike autoruns, procexp, tcpview and procmon.
                                return new DownloadAndExecute("SysInternalsSDelete_LT", SysInternalsLocation + "sdelete.exe", "sdelete.exe", null, "Microsoft Corporation", false, true, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("SysInternalsCoreInfo_LT", true)
                    {
                        DescriptionID = "SysInternalsCoreInfo_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.Coreinfo,
                            fix = delegate()
                            {
                                // Same argument pattern as sdelete.
                                return new DownloadAndExecute("SysInternalsCoreInfo_LT", SysInternalsLocation + "coreinfo.exe", "coreinfo.exe", null, "Microsoft Corporation", false, true, true).Download();
                            }
                        }
                    },
                    new CustomMenuItemController("MSDiagStartMenu_LT", true)
                    {
                        DescriptionID = "MSDiagStartMenu_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.StartMenuDiag,
                            fix = delegate()
                            {
                                // Unlike the SysInternals entries, the address comes from its own
                                // setting with its own default, and the saved file name is a
                                // .diagcab package rather than an .exe.
                                return new DownloadAndExecute("MSDiagStartMenu_LT", Alvovio.Help.Settings.ApplicationSettings.Get("MSDiagStartMenuUrl", "http://aka.ms/diag_StartMenu"), "startmenu.diagcab", null, "Microsoft Corporation", false, true, true).Download();
                            }
                        }
                    }
                }
            },
            new CustomMenuItemController("ToolMenuCleanup_LT", true)
            {
                SubMenuItems = new List<CustomMenuItemController>
                {

                    new CustomMenuItemController("HideHiddenItems_LT", true)
                    {
                        // Turns showing of hidden items off, undoing the startup group's
                        // ShowHiddenItems entry.
                        DescriptionID = "HideHiddenItems_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.DoNotShowHiddenFiles,
                            fix = delegate()
                            {
                                // Same call as the ShowHiddenItems entry, with false.
                                return AgentScripts.SetShowHidden(false);
                            }
                        }
                    },
                    new CustomMenuItemController("EnableWindowsUpdate_LT", true)
                    {
                        DescriptionID = "EnableWindowsUpdate_ToolTip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.EnableWUA,
                            fix = delegate()
                            {
                                // Calls AgentScripts.EnableAutoUpdates and returns its result.
                                return AgentScripts.EnableAutoUpdates();
                            }
                        }
                    },
                    new CustomMenuItemController("SubInACL_Remove_LT", true)
                    {
                        DescriptionID = "SubInACL_Remove_Tooltip_LT",
                        FixAction = new FixAction()
                        {
                            Activity = UiActivityType.SubinaclUninstall,
                            fix = delegate()
                            {
                                // Uninstalls what the startup group's SubInACL_Install entry set
                                // up.
                                return SubInACL.Uninstall();
                            }
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Builds the chain from its last link back to its first, so each wrapper can set Next in
        /// its initializer; it runs as ipconfig /release, ipconfig /renew, ipconfig /flushdns,
        /// netsh winsock reset all, then netsh int ip reset all. The object named root is the
        /// second link, not the head.
        /// </summary>
        private static ProcessWrapper CreateClearNetworkStackProcessChain()
        {
            ProcessWrapper last = new ProcessWrapper("%System%\\netsh.exe", "int ip reset all");
            ProcessWrapper second = new ProcessWrapper("%System%\\netsh.exe", "winsock reset all")
            {
                Next = last
            };
            ProcessWrapper flush = new ProcessWrapper("%System%\\ipconfig.exe", "/flushdns")
            {
                Next = second
            };
            ProcessWrapper root = new ProcessWrapper("%System%\\ipconfig.exe", "/renew")
            {
                Next = flush
            };
            // The release step is the head that is returned; it is built last because it must
            // point at the renew step.
            return new ProcessWrapper("%System%\\ipconfig.exe", "/release")
            {
                Next = root
            };
        }

        /// <summary>
        /// Two-link chain: the DNS flush runs first and its Next is the winsock reset; only the
        /// head is returned, so the dialog reaches the reset through Next.
        /// </summary>
        private static ProcessWrapper CreateLURepairProcessChain()
        {
            ProcessWrapper last = new ProcessWrapper("%System%\\netsh.exe", "winsock reset all");
            return new ProcessWrapper("%System%\\ipconfig.exe", "/flushdns")
            {
                Next = last
            };
        }
    }
}
