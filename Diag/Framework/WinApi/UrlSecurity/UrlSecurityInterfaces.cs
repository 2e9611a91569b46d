/*
 * Declares the URL security zone numbers and urlmon's IInternetSecurityManager COM interface, so
 * managed code can call it directly. Every method keeps its HRESULT as an int return value instead
 * of having failures turned into exceptions.
 */
namespace Alvovio.Diag.Framework.WinApi.UrlSecurity
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>URL security zones (URLZONE).</summary>
    public enum UrlZone
    {
        /// <summary>
        /// The members use the numbers of URLZONE, so a zone written through the out parameter of
        /// MapUrlToZone converts to this enum without mapping.
        /// </summary>
        LocalMachine = 0,
        Intranet = 1,
        Trusted = 2,
        Internet = 3,
        Untrusted = 4,
    }

    /// <summary>urlmon's IInternetSecurityManager, methods in vtable order.</summary>
    [ComImport, Guid("79eac9ee-baf9-11ce-8c82-00aa004ba90b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInternetSecurityManager
    {
        /// <summary>
        /// InterfaceIsIUnknown means calls go by vtable slot, so these eight methods must stay in
        /// this order; reordering or removing one would call the wrong native method.
        /// </summary>
        [PreserveSig] int SetSecuritySite(IntPtr pSite);
        [PreserveSig] int GetSecuritySite(out IntPtr pSite);
        /// <summary>
        /// Strings are passed as LPWStr (UTF-16), which matches the wide-string parameters of this
        /// interface.
        /// </summary>
        [PreserveSig] int MapUrlToZone([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, out UrlZone pdwZone, int dwFlags);
        [PreserveSig] int GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, IntPtr pbSecurityId, ref int pcbSecurityId, IntPtr dwReserved);
        [PreserveSig] int ProcessUrlAction([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, int dwAction, IntPtr pPolicy, int cbPolicy, IntPtr pContext, int cbContext, int dwFlags, int dwReserved);
        [PreserveSig] int QueryCustomPolicy([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, out IntPtr ppPolicy, out int pcbPolicy, IntPtr pContext, int cbContext, int dwReserved);
        [PreserveSig] int SetZoneMapping(UrlZone dwZone, [MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, int dwFlags);
        [PreserveSig] int GetZoneMappings(UrlZone dwZone, out IEnumString ppenumString, int dwFlags);
    }
}
