/*
 * Edits the boot.ini at the top of the drive that holds the system folder, adding or removing the
 * /safeboot:network switch on one boot entry of its [operating systems] section. Each public
 * method first asks FindKeyName for that entry. FindKeyName reads the whole section through
 * GetPrivateProfileSection and takes the first key that starts with "multi" and contains
 * "partition". WriteChanges then reads that key's current value with GetPrivateProfileString,
 * edits the text and writes it back with WritePrivateProfileString. When boot.ini did not exist at
 * construction, the path stays null, no key is found and both public methods return false.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Alvovio.Diag.Os
{
    class BootINIHelper
    {
        /// <summary>
        /// Null unless boot.ini existed when the object was built; FindKeyName checks it before
        /// making any profile call.
        /// </summary>
        string _BootINIPath;

        internal static readonly string S_BOOTINTI_PATH_FORMAT = @"{0}\boot.ini";
        internal static readonly string S_APP_NAME = "operating systems";
        internal static readonly string S_SAFE_BOOT_NETWORK = "/safeboot:network";

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedBuffer, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        public BootINIHelper()
        {
            var root = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
            var bootINIPath = string.Format(S_BOOTINTI_PATH_FORMAT, root);
            if (File.Exists(bootINIPath))
            {
                _BootINIPath = bootINIPath;
            }
        }

        public bool EnableSafeModeBootWithNetworking()
        {
            var key = FindKeyName();
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            // The last argument false tells WriteChanges to append the switch rather than remove
            // it.
            return WriteChanges(key, S_SAFE_BOOT_NETWORK, false);
        }

        public bool DisableSafeModeBootWithNetworking()
        {
            var key = FindKeyName();
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            return WriteChanges(key, S_SAFE_BOOT_NETWORK, true);
        }

        /// <summary>
        /// Returns false when the key has no value, or when asked to remove a switch the value does
        /// not contain; otherwise returns the result of the write.
        /// </summary>
        bool WriteChanges(string key, string sSafeBootOption, bool bRemove)
        {
            var val = ReadKeyValue(key);

            if (string.IsNullOrEmpty(val))
            {
                return false;
            }

            if (bRemove)
            {
                if (val.Contains(sSafeBootOption))
                {
                    // Replace removes every occurrence but not the space in front of it, so a
                    // value ending "/fastdetect /safeboot:network" becomes one ending "/fastdetect
                    // " with a trailing space.
                    val = val.Replace(sSafeBootOption, "");
                    return WritePrivateProfileString(S_APP_NAME, key, val, _BootINIPath);
                }
            }
            else
            {
                // The switch is joined to the existing value with a single space.
                val = val + " " + sSafeBootOption;
                return WritePrivateProfileString(S_APP_NAME, key, val, _BootINIPath);
            }

            return false;
        }

        string ReadKeyValue(string key)
        {
            //2048 is arbitrary -- adjust as necessary
            var val = new StringBuilder(2048);

            //note: if you change your buffer size above, 
            //you must make that same change here!
            GetPrivateProfileString(S_APP_NAME, key, "", val, 2048, _BootINIPath);

            // An absent key yields the empty default passed above, which WriteChanges treats as
            // failure.
            return val.ToString();
        }

        string FindKeyName()
        {
            string retKeyName = null;

            if (string.IsNullOrEmpty(_BootINIPath))
            {
                return retKeyName;
            }


            const uint MAX_BUFFER = 32767; //Max size allowed by the function
            var pReturnedString = Marshal.AllocCoTaskMem((int)MAX_BUFFER * sizeof(char));

            var chars = GetPrivateProfileSection(S_APP_NAME,
                pReturnedString,
                MAX_BUFFER,
                _BootINIPath);

            // Zero means the section is missing or empty; the API returns the buffer size minus
            // two when it had to truncate.
            if (chars == 0 ||
                chars == MAX_BUFFER - 2) //Buffer was not large enough.
            {
                Marshal.FreeCoTaskMem(pReturnedString);
                return retKeyName;
            }

            // The count excludes only the final terminating nul. For entries a=1 and b=2 the
            // buffer holds a=1, nul, b=2, nul, nul, and the count is 8. Taking 7 characters also
            // drops the last entry's nul, so Split gives exactly two strings.
            var splitString = Marshal.PtrToStringAnsi(pReturnedString, chars - 1).Split('\0');//Nul-seperated. Extra Nul at end.

            foreach (var s in splitString)
            {
                // Only the first matching entry is used, and its key is everything before the
                // first '='.
                if (!s.StartsWith("multi")) continue;

                if (!s.Contains("partition")) continue;

                var pos = s.IndexOf("=");
                retKeyName = s.Substring(0, pos); // name of the key.

                break;
            }

            Marshal.FreeCoTaskMem(pReturnedString);

            return retKeyName;
        }
    }
}
