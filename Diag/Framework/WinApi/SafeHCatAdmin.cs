/*
 * Wraps a wintrust catalog-admin context handle so the runtime frees it with
 * CryptCATAdminReleaseContext; zero and -1 count as invalid, and callers linking to the class need
 * unmanaged-code permission.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Alvovio.Diag.Framework.WinApi
{
    
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]

    class SafeHCatAdmin : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeHCatAdmin(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            this.handle = handle;
        }

        protected override bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                CryptCATAdminReleaseContext(handle, 0);
                // Zeroing the field makes the handle read as invalid once it has been released.
                handle = IntPtr.Zero;
            }

            return true;
        }

        [DllImport("wintrust.dll", SetLastError = true)]
        extern private static bool CryptCATAdminReleaseContext([In()] IntPtr hCatAdmin, [In()] int Flags);


    }
}
