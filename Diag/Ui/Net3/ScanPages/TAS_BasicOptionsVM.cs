/*
 * Copies the basic threat-scan options from ThreatScanSettings.Current into bindable flags and
 * writes them back in SaveConfig. Only options whose Enable flag is still true are written, so
 * steps that are already completed keep their stored state.
 */
using Alvovio.Diag.Smr;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    internal class TAS_BasicOptionsVM : UserControlViewModel<TAS_BasicOptions>
    {
        bool _ScanForRootkits = false;

        internal TAS_BasicOptionsVM(TAS_BasicOptions control)
            : base(control)
        {
            ThreatScanSettings tsSettings = ThreatScanSettings.Current;

            if (tsSettings != null)
            {
                // Any state other than NotSelected, including Completed, shows as selected.
                ScanSystemFiles = tsSettings.ScanSystemFiles != ThreatScanSettings.State.NotSelected;
                ScanForRootkits = tsSettings.ScanForRootkits;
                // Load point scanning and rootkit scanning are both locked once ScanLPCompleted is
                // set.
                EnableScanLoadPoints = !tsSettings.ScanLPCompleted;
                EnableScanSystemFiles = tsSettings.ScanSystemFiles != ThreatScanSettings.State.Completed;
                EnableScanForRootkits = !tsSettings.ScanLPCompleted;
            }
        }

        public bool EnableScanLoadPoints { get; set; }

        public bool ScanSystemFiles { get; set; }

        public bool EnableScanSystemFiles { get; set; }

        public bool EnableScanForRootkits { get; set; }
        
        public bool ScanForRootkits
        {
            get { return _ScanForRootkits; }
            set { _ScanForRootkits = value; OnPropertyChanged("ScanForRootkits"); }
        }

        /// <summary>
        /// When settings were absent at construction both Enable flags stay false, so nothing is
        /// read from or written to the settings here.
        /// </summary>
        internal void SaveConfig()
        {
            ThreatScanSettings tsSettings = ThreatScanSettings.Current;

            if (EnableScanSystemFiles)
            {
                tsSettings.ScanSystemFiles = ScanSystemFiles ? ThreatScanSettings.State.Selected : ThreatScanSettings.State.NotSelected;
            }
            if (EnableScanForRootkits)
            {
                tsSettings.ScanForRootkits = ScanForRootkits;
            }
        }
    }
}
