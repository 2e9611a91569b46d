/*
 * Switches the calling thread to another Windows account for the lifetime of an instance. The
 * constructor first drops any impersonation already on the thread, logs the account on with the
 * given credentials, duplicates the logon token and impersonates through a WindowsIdentity built
 * from the copy. A failing native step raises a Win32Exception carrying the last Win32 error, and
 * both raw token handles are closed in a finally block either way. Dispose undoes the
 * impersonation, so a using block reverts the thread when it ends.
 */
using System;

using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ComponentModel;

namespace Alvovio.Diag.Framework.WinApi
{
    public class Impersonate : IDisposable
    {
        /// <summary>
        /// Value 2 is the Win32 interactive logon type passed to LogonUserA.
        /// </summary>
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        /// <summary>
        /// Stays null unless Impersonate succeeded, which is why Dispose checks it before calling
        /// Undo.
        /// </summary>
        private readonly WindowsImpersonationContext _WindowsImpersonationContext;
        
        /// <summary>
        /// LogonUserA returns nonzero on success and writes the new token into phToken;
        /// SetLastError lets Marshal.GetLastWin32Error report the failure code.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int LogonUserA(string lpszUserName, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool RevertToSelf();
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr Handle);

        public Impersonate(string user, string domain, string password)
        {
            // Both handles start at zero so the finally block closes only handles the native calls
            // actually filled in.
            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;           
            try
            {
                
                // Reverting first makes the logon run under the process identity rather than any
                // impersonation already active on this thread.
                if (RevertToSelf())
                {
                    if (LogonUserA(user, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token) != 0)
                    {
                        // Level 2 is SecurityImpersonation, the level a token needs for the thread
                        // to act as the account.
                        if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                        {
                            WindowsIdentity tempWindowsIdentity = new WindowsIdentity(tokenDuplicate);
                            if (tempWindowsIdentity != null)
                            {
                                _WindowsImpersonationContext = tempWindowsIdentity.Impersonate();
                            }
                        }
                        else
                        {                            
                            // The exception leaves the constructor only after the finally block
                            // has closed the handles.
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }
                    else
                    {                        
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                }
                else
                {                    
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                if (token != IntPtr.Zero)
                    CloseHandle(token);
                if (tokenDuplicate != IntPtr.Zero)
                    CloseHandle(tokenDuplicate);
            }
        }
        /// <summary>
        /// Undo restores the context captured by Impersonate, which after RevertToSelf is the
        /// process identity.
        /// </summary>
        public void Dispose()
        {
            if (_WindowsImpersonationContext != null)
            {
                _WindowsImpersonationContext.Undo();
            }
        }
    }
}
