/*
 * View model for the tabbed threat report: it builds the tab list once per invalidation, tracks
 * the selected tab and exposes its content as SelectedTab for the view. Subcommands are routed to
 * the potential risks tab, which is selected first.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3.ThreatReport;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    public class ThreatAnalysisTabViewVM : UserControlViewModel<ThreatAnalysisTabView>
    {
        internal void ExecuteSubcommand(string command) {
            if (command != null) {
                // Stops at the first tab whose content is a PotentialRisksTab; a null command or
                // no such tab changes nothing.
                foreach (Tab tab in Tabs) {
                    var ptab = tab.TabContent as ThreatReport.PotentialRisksTab;
                    if (ptab != null) {
                        Tabs.SelectedItem = tab;
                        ptab.ExecuteSubcommand(command);
                        OnPropertyChanged("SelectedTab");
                        break;
                    }
                }
            }
        }

		SingleSelectionCollection<Tab> _Tabs;
		public SingleSelectionCollection<Tab> Tabs {
			get { return _Tabs; }
			set { _Tabs = value; OnPropertyChanged("Tabs"); }
		}

        public object SelectedTab {
            get {
                // Returns null when Tabs or its selected item is null instead of throwing.
                try {
                    return Tabs.SelectedItem.TabContent;
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// A new command object is returned on each read; a non-Tab parameter or an already
        /// selected tab is ignored.
        /// </summary>
        public ICommand SelectTabCmd { get { return new RelayCommand(o => {
            var tab = o as Tab;
            if (tab != null && !tab.IsSelected) {
                tab.IsSelected = true;
                OnPropertyChanged("SelectedTab");
            }
        }); } }

        protected override void OnLoaded() {
            Update();
        }

        /// <summary>
        /// Static, so one flag covers every instance; ThreatAnalysisPage.Invalidate clears it.
        /// </summary>
        static bool _Valid;
        internal static void Invalidate() { _Valid = false; }

        internal void Update() {
            if (!_Valid) {
                var tabs = new SingleSelectionCollection<Tab>();

                tabs.Add(new Tab { Title = "PotentialRisks_LT", TabContent = new ThreatReport.PotentialRisksTab() });
                tabs.Add(new Tab { Title = "AutorunDetails_LT", TabContent = new ThreatReport.AutorunsTab() });
                tabs.Add(new Tab { Title = "Processes_LT", TabContent = new ThreatReport.ProcessesTab() });
                tabs.Add(new Tab { Title = "RegistryLoadPoints_LT", TabContent = new ThreatReport.RegistryLPTab() });
                // The NtBtLog tab is added only when that log was collected, giving four or five
                // tabs.
                if (ThreatReport.NtbtLogTabVM.IsNtbtLogCollected) {
                    tabs.Add(new Tab { Title = "NtBtLog_LT", TabContent = new ThreatReport.NtbtLogTab() });
                }

                Tabs = tabs;
                _Valid = true;
                // Raised after Tabs is replaced so the view rereads the selected content.
                OnPropertyChanged("SelectedTab");
            }
        }

        public class Tab : SelectableItem
        {
            public string Title { get; set; }
            public object TabContent { get; set; }
        }
    }
}
