/*
 * Classifies a file's Authenticode signature as valid, absent, invalid or not checkable by passing
 * a file description to WinVerifyTrust with the generic verify action. CheckFile copies the file
 * structure into unmanaged memory, points the trust data at it and maps the returned code. The
 * memory is freed however the call ends.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Checks a file's Authenticode signature with WinVerifyTrust (no revocation check, no UI).
    /// </summary>
    public static class VerifySig
    {
        const uint TRUST_E_NOSIGNATURE = 0x800B0100;
        static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        class WINTRUST_FILE_INFO
        {
            /// <summary>
            /// Each structure carries its own marshalled size, which WinVerifyTrust reads to know
            /// the layout it was given.
            /// </summary>
            public uint cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            public string pcwszFilePath;
            public IntPtr hFile = IntPtr.Zero;
            public IntPtr pgKnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        class WINTRUST_DATA
        {
            public uint cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
            public IntPtr pPolicyCallbackData = IntPtr.Zero;
            public IntPtr pSIPClientData = IntPtr.Zero;
            public uint dwUIChoice = 2;             // WTD_UI_NONE
            public uint fdwRevocationChecks = 0;    // WTD_REVOKE_NONE
            public uint dwUnionChoice = 1;          // WTD_CHOICE_FILE
            public IntPtr pFile;
            /// <summary>
            /// A state action of 0 keeps no verification state, so no second call is needed to
            /// release it.
            /// </summary>
            public uint dwStateAction = 0;
            public IntPtr hWVTStateData = IntPtr.Zero;
            public IntPtr pwszURLReference = IntPtr.Zero;
            public uint dwProvFlags = 0;
            public uint dwUIContext = 0;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        static extern uint WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, WINTRUST_DATA pWVTData);

        public static SigStatusType CheckFile(string path, SystemView view = SystemView.Default)
        {
            try
            {
                // With the Native view, the existence check and the verification both run inside
                // the DisableWow64 scope, which ends when the using block exits.
                using (new DisableWow64(view == SystemView.Native))
                {
                    // A missing file is reported as ErrorDuringCheck, not as an unsigned file.
                    if (!File.Exists(path))
                        return SigStatusType.ErrorDuringCheck;
                    var file = new WINTRUST_FILE_INFO { pcwszFilePath = path };
                    IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf(file));
                    try
                    {
                        Marshal.StructureToPtr(file, pFile, false);
                        uint result = WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, new WINTRUST_DATA { pFile = pFile });
                        if (result == 0) return SigStatusType.Valid;
                        // Any nonzero code other than TRUST_E_NOSIGNATURE is reported as Invalid.
                        return result == TRUST_E_NOSIGNATURE ? SigStatusType.NotPresent : SigStatusType.Invalid;
                    }
                    finally
                    {
                        // Freeing in finally releases the buffer on a return above and also when
                        // marshalling or the call throws.
                        Marshal.FreeHGlobal(pFile);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the redirect scope, marshalling or the call, becomes
                // ErrorDuringCheck, so CheckFile itself does not throw.
                return SigStatusType.ErrorDuringCheck;
            }
        }
    }
}
