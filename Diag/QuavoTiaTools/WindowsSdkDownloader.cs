using Alvovio.Diag.Products;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Installs the Windows SDK's debugging tools (WinDbg) from Microsoft's SDK installer.
    /// </summary>
    internal static class WindowsSdkDownloader
    {
        private static readonly string SdkInstallerUrl = Alvovio.Help.Settings.ApplicationSettings.Get("WindowsSdkInstallerUrl", "https://go.microsoft.com/fwlink/p/?linkid=2120843");

        /// <summary>
        /// Downloads the signed installer and runs it for the debugging tools only; false when the
        /// download or the installation fails.
        /// </summary>
        public static bool Download()
        {
            return new DownloadAndExecute("WinDbg_LT", SdkInstallerUrl, "winsdksetup.exe",
                "/features OptionId.WindowsDesktopDebuggers /quiet /norestart", "Microsoft Corporation", true, false, true).Download();
        }
    }
}
