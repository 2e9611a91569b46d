using System.Runtime.CompilerServices;
using Alvovio.Help;

namespace Alvovio.Diag
{
    public static partial class Program
    {
        /// <summary>
        /// The window path of the start (Windows only): BrileRoUi3 opens SymHelpAppWindow. The only
        /// method of Program that names WPF types, so the silent path runs where WPF does not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static partial void ShowMainWindow(CmdLine cmdline)
        {
            Alvovio.Diag.Ui.Net3.BrileRoUi3.Run(new StartupSymHelp(cmdline));
        }
    }
}
