/*
 * Runs the SPE scan. It checks for definition updates, fills SmrProgramList from the scanner's
 * suspicious-program search, and sends status once a scan ends without being canceled.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC.OS.Files.Win;

namespace Alvovio.Diag.Smr
{
    public class SmrScanSPE : SmrScan
    {
        // Constructor
        public SmrScanSPE() : base(SmrType.Spe)
        { }
        
        // Scan
        protected override void Scan()
        {
            var ping = new PingStart(SmrType.Spe, NewScanGuid());
            Smr.CheckForUpdates();
            CheckForCancel();

            if (_Progress != null)
            {
                _Progress.Reset(ProgressModeType.PerCall, "ScanningYourComputerDots_LT", 100, 1);
            }

            // Errors from the search are reported and swallowed, so the scan still finishes and
            // SmrProgramList keeps whatever it held before.
            using (new ErrorSuppressor())
            {
                try
                {
                    SmrProgramList = Smr.FindSuspiciousPrograms();
                }
                catch (Exception ex)
                {
                    ex.ReportToAlvovio();
                }
            }

            CheckForCancel();
        }

        protected override void OnScanDone(bool canceled)
        {
            // A canceled scan sends no status.
            if (!canceled)
            {
                SendSmrStatus();
            }
        }
    }
}
