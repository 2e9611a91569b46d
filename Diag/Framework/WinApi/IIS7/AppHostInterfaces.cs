namespace Alvovio.Diag.Framework.WinApi.IIS7
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>IIS 7 configuration system (ahadmin); only the methods called here are declared, in vtable order.</summary>
    [ComImport, Guid("9BE77978-73ED-4A9A-87FD-13F09FEC1B13"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAppHostAdminManager
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        IAppHostElement GetAdminSection([MarshalAs(UnmanagedType.BStr)] string bstrSectionName, [MarshalAs(UnmanagedType.BStr)] string bstrPath);
    }

    /// <summary>A configuration element of the IIS 7 configuration system.</summary>
    [ComImport, Guid("64FF8CCC-B287-4DAE-B08A-A72CBF45F453"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAppHostElement
    {
    }
}
