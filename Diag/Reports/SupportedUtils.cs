/*
 * Describes an operating system a report accepts, by OS type, allowed architectures as bit flags
 * and minimum service pack, and adds an extension that tests those flags against a system's
 * architecture.
 */
using System;

using Alvovio.Diag.Framework;
using SdOs = Alvovio.Diag.Framework.SdOs;

namespace Alvovio.Diag.Reports
{
    public class SupportedOsType
    {
        public SupportedOsType()
        {
            // Both the 0x20 and the 0x40 bit are set, so x86 and x64 both match unless a caller
            // narrows it.
            Architecture = OsArchitecture.AnyIntel; // default value - if unspecified, assume x86 or x64
        }

        public SupportedOsType(SdOs.OsType osType)
            : this()
        {
            OsType = osType;
        }


        public SdOs.OsType OsType { get; set; }

        public OsArchitecture Architecture { get; set; }

        /// <summary>
        /// Minimum service pack required. 0 means any service pack will apply.
        /// </summary>
        public int MinServicePack { get; set; }

        [Flags]
        public enum OsArchitecture
        {
            x86 = 0x20,
            x64 = 0x40,
            /// <summary>
            /// Combined value 0x60; the aliases below share the same bits.
            /// </summary>
            AnyIntel = x86 | x64,
            X86 = x86, X32 = x86, X64 = x64
        }
    }

    public static class ExtensionMethods
    {
        public static bool Supports(this SupportedOsType.OsArchitecture supported, SdOs.OsArchitecture system)
        {
            // The system value is cast by number, so the test only holds where its numbers match
            // these bits. Example: X86 (0x20) against a system value of 0x40 gives 0, so false.
            return ((supported & (SupportedOsType.OsArchitecture)system) != 0);
        }
    }
}
