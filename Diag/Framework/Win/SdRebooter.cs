using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.Win
{
    /// <summary>
    /// Restarts Windows (ExitWindowsEx with the shutdown privilege) and remembers that a restart
    /// is under way.
    /// </summary>
    public static class SdRebooter
    {
        const uint EWX_REBOOT = 0x00000002;
        const uint SHTDN_REASON_MAJOR_APPLICATION = 0x00040000;
        const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool ExitWindowsEx(uint flags, uint reason);

        public static bool IsRebooting { get; private set; }

        /// <summary>
        /// Asks Windows to restart; throws when the request is refused.
        /// </summary>
        public static void ExitWindows()
        {
            WinApi.Process.AddTokenPrivilege(WinApi.Process.TokenPrivilege.Shutdown);
            if (!ExitWindowsEx(EWX_REBOOT, SHTDN_REASON_MAJOR_APPLICATION | SHTDN_REASON_FLAG_PLANNED))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            IsRebooting = true;
        }
    }
}
