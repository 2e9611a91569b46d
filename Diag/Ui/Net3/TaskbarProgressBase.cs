/*
 * Drives a window's taskbar-button progress bar through the shell's COM taskbar object. The
 * constructor creates and initialises that object once for the given window handle. A zero handle
 * or any failure leaves it null, and every later call then does nothing. ShowProgress shows an
 * indeterminate bar, SetValue a clamped percentage, and Dispose removes the bar and releases the
 * object.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Shows a window's progress on its taskbar button (the shell's ITaskbarList3). Without the
    /// shell object or a window handle it does nothing.
    /// </summary>
    public class TaskbarProgressBase : IDisposable
    {
        private readonly IntPtr _Handle;
        private ITaskbarList3 _Taskbar;

        public TaskbarProgressBase(IntPtr handle)
        {
            _Handle = handle;
            try
            {
                if (handle != IntPtr.Zero)
                {
                    _Taskbar = (ITaskbarList3)new TaskbarList();
                    _Taskbar.HrInit();
                }
            }
            catch (Exception)
            {
                _Taskbar = null;
            }
        }

        public void ShowProgress()
        {
            if (_Taskbar != null)
                _Taskbar.SetProgressState(_Handle, TBPF_INDETERMINATE);
        }

        /// <summary>
        /// Value in percent (0-100).
        /// </summary>
        public void SetValue(long value)
        {
            if (_Taskbar != null)
                _Taskbar.SetProgressValue(_Handle, (ulong)Math.Max(0, Math.Min(100, value)), 100);
        }

        public void Dispose()
        {
            if (_Taskbar != null)
            {
                _Taskbar.SetProgressState(_Handle, TBPF_NOPROGRESS);
                Marshal.ReleaseComObject(_Taskbar);
                // Nulling the field makes a second Dispose, or any later call, do nothing.
                _Taskbar = null;
            }
        }

        const int TBPF_NOPROGRESS = 0;
        const int TBPF_INDETERMINATE = 1;

        [ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
        class TaskbarList { }

        [ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface ITaskbarList3
        {
            /// <summary>
            /// Declaration order sets the COM vtable slots, so the methods before SetProgressValue
            /// must stay in place even though they are not called.
            /// </summary>
            void HrInit();
            void AddTab(IntPtr hwnd);
            void DeleteTab(IntPtr hwnd);
            void ActivateTab(IntPtr hwnd);
            void SetActiveAlt(IntPtr hwnd);
            void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
            void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
            void SetProgressState(IntPtr hwnd, int flags);
        }
    }
}
