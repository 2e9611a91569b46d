namespace Alvovio.Diag.Framework.WinApi.WindowsFirewall
{
    using System;

    /// <summary>Windows Firewall (v1) profile types (NET_FW_PROFILE_TYPE), and the v2 public profile.</summary>
    public enum NetFwProfileType
    {
        Domain = 0,
        Standard = 1,
        Current = 2,
        /// <summary>The public profile of the second API (its private profile is Standard).</summary>
        Public = 4,
        All = 0x7fffffff,
    }

    /// <summary>Windows Firewall with Advanced Security profile bits (NET_FW_PROFILE_TYPE2).</summary>
    [Flags]
    public enum NetFwProfileType2
    {
        None = 0,
        Domain = 0x1,
        Private = 0x2,
        Public = 0x4,
        All = 0x7fffffff,
        NET_FW_PROFILE2_DOMAIN = Domain,
        NET_FW_PROFILE2_PRIVATE = Private,
        NET_FW_PROFILE2_PUBLIC = Public,
    }

    /// <summary>Scope of an authorized application or port (NET_FW_SCOPE).</summary>
    public enum NetFwScope
    {
        All = 0,
        Subnet = 1,
        /// <summary>NET_FW_SCOPE_CUSTOM: the listed (local network) addresses.</summary>
        Intranet = 2,
    }
}

namespace Alvovio.Diag.Framework.WinApi.WindowsFirewall.V2
{
    using System.Runtime.InteropServices;

    /// <summary>hnetcfg's INetFwPolicy2; nothing here calls its members yet.</summary>
    [ComImport, Guid("98325047-C671-4174-8D81-DEFCD3F03186"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwPolicy2
    {
    }

    /// <summary>hnetcfg's INetFwProducts (registered firewall products); nothing here calls its members yet.</summary>
    [ComImport, Guid("39EB36E0-2097-40BD-8AF2-63A13B525362"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INetFwProducts
    {
    }
}
