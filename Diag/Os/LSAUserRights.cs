/*
 * Answers whether a local account holds a named LSA account right. CheckUserPrivilege turns the
 * account name into a binary SID, opens the local policy, asks LSA for that SID's rights and
 * compares each returned name with the requested one, ignoring case. The rights buffer and the
 * policy handle are released in nested finally blocks, in reverse order of acquisition.
 * ScLSAUserRights separately gives a text id for each privilege name in UserPrivs.Privilege.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The LSA account rights a service check names, each with the text id that shows it.
    /// </summary>
    public static class ScLSAUserRights
    {
        /// <summary>
        /// Keyed by enum member name, with that name plus "_LT" as value, so a member named X maps
        /// to "X_LT".
        /// </summary>
        public static readonly Dictionary<string, string> _Privileges =
            Enum.GetNames(typeof(UserPrivs.Privilege)).ToDictionary(n => n, n => n + "_LT");
    }

    /// <summary>
    /// Reads the account rights LSA grants an account (LsaEnumerateAccountRights).
    /// </summary>
    public static class LSAUserRights
    {
        const uint POLICY_LOOKUP_NAMES = 0x00000800;
        const uint STATUS_OBJECT_NAME_NOT_FOUND = 0xC0000034;

        /// <summary>
        /// Length and MaximumLength are byte counts and Buffer need not end in a null, hence the
        /// explicit length when reading it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        [DllImport("advapi32.dll")]
        static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES attributes, uint access, out IntPtr policy);

        [DllImport("advapi32.dll")]
        static extern uint LsaEnumerateAccountRights(IntPtr policy, byte[] sid, out IntPtr rights, out uint count);

        [DllImport("advapi32.dll")]
        static extern uint LsaFreeMemory(IntPtr buffer);

        [DllImport("advapi32.dll")]
        static extern uint LsaClose(IntPtr policy);

        [DllImport("advapi32.dll")]
        static extern int LsaNtStatusToWinError(uint status);

        /// <summary>
        /// True when the account holds the right; throws when the account or LSA cannot be read.
        /// </summary>
        public static bool CheckUserPrivilege(Db db, string account, string privilege)
        {
            // Translate throws when the name cannot be mapped to a SID, so an unknown account
            // surfaces as an exception, not as false.
            var sid = (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            var sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);

            // Only Length is set; the other fields stay zero, and IntPtr.Zero as system name
            // selects the local machine.
            var attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
            IntPtr policy;
            uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_LOOKUP_NAMES, out policy);
            if (status != 0) throw new Win32Exception(LsaNtStatusToWinError(status));
            try
            {
                IntPtr rights;
                uint count;
                status = LsaEnumerateAccountRights(policy, sidBytes, out rights, out count);
                // The inner try is not entered in this case, so LsaFreeMemory is skipped and only
                // the policy handle is closed.
                if (status == STATUS_OBJECT_NAME_NOT_FOUND) return false;   // the account holds no rights
                if (status != 0) throw new Win32Exception(LsaNtStatusToWinError(status));
                try
                {
                    int size = Marshal.SizeOf(typeof(LSA_UNICODE_STRING));
                    for (int i = 0; i < count; i++)
                    {
                        // rights points at count consecutive structures, entry i starting i * size
                        // bytes in; with a 16-byte size on 64-bit, the third entry is at offset
                        // 32.
                        var s = (LSA_UNICODE_STRING)Marshal.PtrToStructure(new IntPtr(rights.ToInt64() + i * size), typeof(LSA_UNICODE_STRING));
                        // Length is in bytes, so halving it gives characters: a 24-byte right is
                        // 12 characters.
                        if (string.Equals(Marshal.PtrToStringUni(s.Buffer, s.Length / 2), privilege, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                    return false;
                }
                finally
                {
                    LsaFreeMemory(rights);
                }
            }
            finally
            {
                LsaClose(policy);
            }
        }
    }
}
