/*
 * Wraps the Network List Manager COM object so callers can walk the machine's current network
 * connections. GetInstance activates the object by class id and hands the interface to a private
 * constructor, so each wrapper keeps one manager reference for its lifetime. GetNetworkConnections
 * asks that manager for an enumerator and pulls connections one at a time. Each connection leads
 * on to its network, whose Category reports public, private or domain. The interface declarations
 * below must keep their members in vtable order, because the runtime dispatches these calls by
 * slot position, not by name.
 */
namespace Alvovio.Diag.Framework.WinApi.NetworkListManager
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>Category of a network (NLM_NETWORK_CATEGORY).</summary>
    public enum NlmNetworkCategory
    {
        /// <summary>
        /// The values match the integers behind the Category getter, which returns this enum
        /// directly, so they must not be renumbered.
        /// </summary>
        NLM_NETWORK_CATEGORY_PUBLIC = 0,
        NLM_NETWORK_CATEGORY_PRIVATE = 1,
        NLM_NETWORK_CATEGORY_DOMAIN_AUTHENTICATED = 2,
    }

    /// <summary>
    /// The Network List Manager (netprofm): the networks the computer's adapters are connected to.
    /// </summary>
    public class NetworkListManager
    {
        /// <summary>
        /// This class id is used by GetInstance; the true flag passed there makes a missing
        /// registration throw instead of returning null.
        /// </summary>
        static Guid CLSID_NetworkListManager = new Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B");

        private readonly INetworkListManager _Manager;

        private NetworkListManager(INetworkListManager manager)
        {
            _Manager = manager;
        }

        /// <summary>A new manager object; throws when the system has none (before Vista, not Windows).</summary>
        public static NetworkListManager GetInstance()
        {
            // The cast queries the COM object for INetworkListManager and throws
            // InvalidCastException if the object does not support it.
            return new NetworkListManager((INetworkListManager)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_NetworkListManager, true)));
        }

        /// <summary>The connections of all adapters.</summary>
        public IEnumerable<INetworkConnection> GetNetworkConnections()
        {
            // This runs only when the caller starts iterating, and each new iteration asks the
            // manager for a fresh enumerator.
            IEnumNetworkConnections e = _Manager.GetNetworkConnections();
            INetworkConnection[] one = new INetworkConnection[1];
            int fetched;
            // Next is PreserveSig, so its HRESULT arrives as an int. Zero (S_OK) with one item
            // fetched continues. S_FALSE or any error code ends the sequence quietly instead of
            // throwing.
            while (e.Next(1, one, out fetched) == 0 && fetched == 1)
            {
                // The one-slot array is reused, so its element is yielded before the next Next
                // call overwrites it.
                yield return one[0];
            }
        }
    }

    // netlistmgr.idl interfaces; methods in vtable order up to the last one called here.

    [ComImport, Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface INetworkListManager
    {
        /// <summary>
        /// GetNetworks and GetNetwork are declared so that GetNetworkConnections falls in the third
        /// slot.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)] object GetNetworks(int flags);
        [return: MarshalAs(UnmanagedType.Interface)] INetwork GetNetwork(Guid networkId);
        [return: MarshalAs(UnmanagedType.Interface)] IEnumNetworkConnections GetNetworkConnections();
    }

    [ComImport, Guid("DCB00006-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEnumNetworkConnections
    {
        [return: MarshalAs(UnmanagedType.IUnknown)] object get__NewEnum();
        /// <summary>
        /// SizeParamIndex 0 tells the marshaller that celt gives the length of rgelt.
        /// </summary>
        [PreserveSig] int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Interface, SizeParamIndex = 0)] INetworkConnection[] rgelt, out int pceltFetched);
    }

    [ComImport, Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkConnection
    {
        [return: MarshalAs(UnmanagedType.Interface)] INetwork GetNetwork();
        bool IsConnectedToInternet { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        bool IsConnected { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        int GetConnectivity();
        Guid ConnectionId { get; }
        Guid AdapterId { get; }
    }

    [ComImport, Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetwork
    {
        [return: MarshalAs(UnmanagedType.BStr)] string GetName();
        void SetName([MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.BStr)] string GetDescription();
        void SetDescription([MarshalAs(UnmanagedType.BStr)] string description);
        Guid GetNetworkId();
        int GetDomainType();
        [return: MarshalAs(UnmanagedType.Interface)] IEnumNetworkConnections GetNetworkConnections();
        void GetTimeCreatedAndConnected(out uint createdLow, out uint createdHigh, out uint connectedLow, out uint connectedHigh);
        bool IsConnectedToInternet { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        bool IsConnected { [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        int GetConnectivity();
        /// <summary>
        /// Category is a property so that its getter fills the get_Category slot after
        /// GetConnectivity.
        /// </summary>
        NlmNetworkCategory Category { get; }
    }
}
