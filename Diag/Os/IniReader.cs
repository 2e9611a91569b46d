/*
 * Lists every entry of one INI file section. It does this through the Win32
 * GetPrivateProfileSection function, which fills an unmanaged buffer with null-separated ANSI
 * strings. Those strings are then copied into a managed string array.
 */
using System;

using System.Runtime.InteropServices;


namespace Alvovio.Diag.Os
{
    public class IniReader
    {
        /// <summary>
        /// the declaration of GetPrivateProfileSection function.
        /// this function retrieves all the key entries of a given ini file section.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern uint GetPrivateProfileSection(
             [In] [MarshalAs(UnmanagedType.LPStr)] string strSectionName,
             [In] IntPtr pReturnedString,
             [In] uint nSize,
             [In] [MarshalAs(UnmanagedType.LPStr)] string strFileName);

        public static string[] GetAllKeysInIniFileSection(string strSectionName, string strIniFileName)
        {
            // declare pointer
            IntPtr pReturnedString = Marshal.AllocHGlobal(32767);
            string[] arrAllKeys = new string[] { };
            uint bytesReturned = 0;

            // The return value counts the characters copied, not counting the final terminating
            // null, and that count bounds the scan below.
            bytesReturned = GetPrivateProfileSection(strSectionName, pReturnedString, 32767, strIniFileName);

            long j = pReturnedString.ToInt64();
            long k = j + bytesReturned;

            // Reads one null-terminated string at a time and steps past its terminator; for
            // "a=1\0b=2\0\0" with a return of 8, this yields "a=1" and then "b=2".
            while (j < k)
            {
                int iLongth = arrAllKeys.Length;
                // The array grows by one element for each entry found.
                Array.Resize(ref arrAllKeys, iLongth + 1);
                string strKey = Marshal.PtrToStringAnsi(new IntPtr(j));
                arrAllKeys[iLongth] = strKey;
                j = j + strKey.Length + 1;
            }

            // Frees the unmanaged buffer once all strings have been copied into managed memory.
            Marshal.FreeHGlobal(pReturnedString);
            pReturnedString = IntPtr.Zero;

            return arrAllKeys;
        }
    }
}
