using System;
using System.Windows;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.Globals
{
    /// <summary>
    /// One value can name several platforms, such as Windows | WinConsole. Not [Flags]: with two
    /// names for 0, Mono's ToString of a flags value gives "Default, Unix", and plugins.config
    /// matches platforms by the plain name.
    /// </summary>
    public enum PlatformId
    {
        None = 0,
        /// <summary>
        /// No platform named: applies on every platform.
        /// </summary>
        Default = None,
        Windows = 1,
        Unix = 2,
        Mac = 4,
        WinConsole = 8,
    }

    public enum UiDotNet
    {
        DotNet2 = 0,
        DotNet3 = 1,
        DotNet4 = 2,
    }

    public interface IUiProperties
    {
        string Iso { get; }
        bool IsClosing { get; set; }
        string Title { get; }
        string LogCmds { get; set; }
        ProductBrand UiProductDisplayMode { get; set; }
        UiDotNet UiDotNet { get;}
        /// <summary>
        /// Runs fn on the UI thread; wait chooses whether the caller blocks until it finishes.
        /// </summary>
        bool InvokeUiThread(Diag.Framework.SdAction fn, bool wait = false);
        string GetScheduledRelaunchFilename(bool ask);
    }
}
