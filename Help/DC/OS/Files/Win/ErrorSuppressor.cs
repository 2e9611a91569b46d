using System;
using System.Runtime.InteropServices;

namespace Alvovio.Help.DC.OS.Files.Win
{
    public class ErrorSuppressor : IErrorSuppressor, IDisposable
    {
        /// <summary>
        /// Null once the previous mode has been restored.
        /// </summary>
        private ErrorModes? old_mode;

        [DllImport("kernel32.dll")]
        private static extern ErrorModes SetErrorMode(ErrorModes uMode);

        /// <summary>
        /// Sets the process default error mode to avoid a modal UI
        /// on critical errors, remembering the previous mode.
        /// </summary>
        public ErrorSuppressor()
        {
            // SetErrorMode returns the mode that was in effect before this call, which is what
            // Dispose later restores.
            try
            {
                old_mode = SetErrorMode(ErrorModes.SEM_FAILCRITICALERRORS);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No kernel32 SetErrorMode (not Windows): there are no critical-error dialogs to suppress.
            }
        }

        /// <summary>
        /// This destructor calls the Dispose() method in order
        /// to reset the process default error mode.
        /// </summary>
        ~ErrorSuppressor()
        {
            // Restores the mode even when the caller never disposes.
            Dispose();
        }

        /// <summary>
        /// Resets the process default error mode to previous.
        /// </summary>
        public void Dispose()
        {
            if (old_mode.HasValue)
            {
                SetErrorMode(old_mode.Value);
            }

            // Clearing the saved mode makes a second Dispose, or the finalizer running after an
            // explicit Dispose, do nothing instead of restoring an outdated mode.
            old_mode = null;
        }

        [FlagsAttribute]
        private enum ErrorModes : uint
        {
            SYSTEM_DEFAULT = 0x0,
            SEM_FAILCRITICALERRORS = 0x0001,
            SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
            SEM_NOGPFAULTERRORBOX = 0x0002,
            SEM_NOOPENFILEERRORBOX = 0x8000
        }
    }
}
