/*
 * Reads and changes the safe-boot setting of one boot configuration object through the WMI
 * BcdObject class in root\WMI. The constructor only prepares the scope and object path. Each
 * method binds a fresh ManagementObject to them, invokes one BCD method and disposes it.
 * EnableBootMode writes the chosen mode as an integer element, DisableBootMode deletes that
 * element, and IsCapable reports whether the object can be bound at all.
 */
using System.Management;

namespace Alvovio.Diag.Os
{
    public class WmiBcd
    {
        /// <summary>
        /// These values are what EnableBootMode writes into the safe-boot element; Safe is an alias
        /// equal to Minimal, which is 0.
        /// </summary>
        public enum BootMode
        {
            /// <summary>
            /// Safe mode (without networking)
            /// </summary>
            Minimal = 0,
            /// <summary>
            /// Safe mode with network
            /// </summary>
            Network = 1,
            /// <summary>
            /// The safe boot the tool's service is installed for: safe mode without networking
            /// </summary>
            Safe = Minimal
        }

        // WMI Safe Mode
        const int SafeBoot = 0x25000080;
        const int DefaultObject = 0x23000003;

        private readonly ManagementScope _Scope;
        private readonly ManagementPath _Path;

        public WmiBcd()
        {
            // The connection impersonates the caller and enables privileges for the BCD method
            // calls.
            var connectionOptions = new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate,
                EnablePrivileges = true
            };

            _Scope = new ManagementScope("root\\WMI", connectionOptions);
            _Path = new ManagementPath(@"root\WMI:BcdObject.Id=""{fa926493-6f1c-4193-a414-58f0b2456d1e}"",StoreFilePath=""""");
        }

        public void EnableBootMode(BootMode bootMode)
        {
            using (var _System = new ManagementObject(_Scope, _Path, null))
            {
                _System.InvokeMethod("SetIntegerElement", new object[] { SafeBoot, bootMode });
            }
        }

        public void DisableBootMode()
        {
            using (var _System = new ManagementObject(_Scope, _Path, null))
            {
                _System.InvokeMethod("DeleteElement", new object[] { SafeBoot });
            }
        }

        public bool IsCapable()
        {
            try
            {
                using (var _System = new ManagementObject(_Scope, _Path, null))
                {
                    // Reading Id makes WMI bind the object. Any failure, such as no access or no
                    // such object, ends in false.
                    return (_System.GetPropertyValue("Id") != null);
                }
            }
            catch // don't care what may have gone wrong here
            {
                return false;
            }
        }
    }
}
