/*
 * Wraps a wintrust catalog-info handle together with the raw catalog-admin context it came from,
 * because CryptCATAdminReleaseCatalogContext needs both to free it.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Alvovio.Diag.Framework.WinApi
{
    class SafeHCatInfo : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// This is a bare pointer, not a safe handle, so the admin context must still be open when
        /// this handle is released.
        /// </summary>
        private IntPtr hCatAdmin;

        [DllImport("wintrust.dll", SetLastError = true)]
        public extern static bool CryptCATAdminReleaseCatalogContext([In()] IntPtr hCatAdmin, [In()] IntPtr hCatInfo, [In()] int Flags);

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        public SafeHCatInfo(IntPtr hCatAdmin, IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            this.hCatAdmin = hCatAdmin;
            this.handle = handle;
        }

        protected override bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                CryptCATAdminReleaseCatalogContext(hCatAdmin,handle, 0);
                handle = IntPtr.Zero;
            }

            return true;
        }
    }
}
