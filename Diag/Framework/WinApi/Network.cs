/*
 * Reads the Winsock catalog, lists the local computer's LAN Manager sessions and shares, and
 * checks for a live IPv4 connection. The two Winsock enumerations first ask for the buffer size
 * with no buffer, then fill a buffer from AllocHGlobal and copy its consecutive structs into
 * managed lists. The netapi32 enumerations let the API allocate the buffer and free it with
 * NetApiBufferFree. WSAStartup must succeed before the Winsock enumerations run, and WSACleanup
 * pairs with it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// Winsock catalog (ws2_32) and LAN Manager sessions and shares (netapi32).
	/// </summary>
	public static class Network
	{
		#region Winsock

		/// <summary>
		/// The fixed 400-byte tail gives WSAStartup room to write the rest of its structure without
		/// naming those fields, which makes this struct unsafe.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public unsafe struct WSAData
		{
			public short wVersion;
			public short wHighVersion;
			// Description, status and limits; their order differs between 32 and 64 bit.
			public fixed byte data[400];
		}

		[DllImport("ws2_32.dll")]
		public static extern int WSAStartup(short version, ref WSAData data);

		[DllImport("ws2_32.dll")]
		public static extern int WSAGetLastError();

		[DllImport("ws2_32.dll")]
		public static extern int WSACleanup();

		[StructLayout(LayoutKind.Sequential)]
		public struct WSAPROTOCOLCHAIN
		{
			public int ChainLen;
			/// <summary>
			/// ByValArray needs a fixed size, so the chain is marshalled inline as exactly 7
			/// entries whatever ChainLen says.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
			public uint[] ChainEntries;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WSAPROTOCOL_INFO
		{
			public uint dwServiceFlags1;
			public uint dwServiceFlags2;
			public uint dwServiceFlags3;
			public uint dwServiceFlags4;
			public uint dwProviderFlags;
			public Guid ProviderId;
			public uint dwCatalogEntryId;
			public WSAPROTOCOLCHAIN ProtocolChain;
			public int iVersion;
			public int iAddressFamily;
			public int iMaxSockAddr;
			public int iMinSockAddr;
			public int iSocketType;
			public int iProtocol;
			public int iProtocolMaxOffset;
			public int iNetworkByteOrder;
			public int iSecurityScheme;
			public uint dwMessageSize;
			public uint dwProviderReserved;
			/// <summary>
			/// With CharSet.Unicode, ByValTStr holds 256 UTF-16 chars inline, which matches the W
			/// entry point imported below.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
			public string szProtocol;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WSANAMESPACE_INFO
		{
			public Guid NSProviderId;
			public uint dwNameSpace;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fActive;
			public uint dwVersion;
			/// <summary>
			/// The identifier is a pointer into the native buffer, so PtrToStructure copies it into
			/// a managed string that stays valid after FreeHGlobal.
			/// </summary>
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpszIdentifier;
		}

		[DllImport("ws2_32.dll", EntryPoint = "WSAEnumProtocolsW", SetLastError = true)]
		static extern int WSAEnumProtocols(IntPtr protocols, IntPtr buffer, ref int length);

		[DllImport("ws2_32.dll", EntryPoint = "WSAEnumNameSpaceProvidersW", SetLastError = true)]
		static extern int WSAEnumNameSpaceProviders(ref int length, IntPtr buffer);

		[DllImport("ws2_32.dll", CharSet = CharSet.Unicode)]
		static extern int WSCGetProviderPath(ref Guid provider, StringBuilder path, ref int length, out int error);

		const int SOCKET_ERROR = -1;

		/// <summary>The transport providers of the Winsock catalog (WSAStartup must have run).</summary>
		public static List<WSAPROTOCOL_INFO> GetProtocolProviders()
		{
			int length = 0;
			// This call passes no buffer, so it only reports the needed size in length, and its
			// return value is ignored; a real failure shows up on the second call.
			WSAEnumProtocols(IntPtr.Zero, IntPtr.Zero, ref length);
			IntPtr buffer = Marshal.AllocHGlobal(length);
			try {
				int count = WSAEnumProtocols(IntPtr.Zero, buffer, ref length);
				if (count == SOCKET_ERROR) {
					// Winsock errors come from WSAGetLastError and not from
					// Marshal.GetLastWin32Error.
					throw new Win32Exception(WSAGetLastError());
				}
				List<WSAPROTOCOL_INFO> list = new List<WSAPROTOCOL_INFO>();
				int size = Marshal.SizeOf(typeof(WSAPROTOCOL_INFO));
				for (int i = 0; i < count; i++) {
					// Entry i starts i * size bytes into the buffer, so with size 100 the entries
					// sit at offsets 0, 100 and 200; the ToInt64 arithmetic works for both 32- and
					// 64-bit pointers.
					list.Add((WSAPROTOCOL_INFO)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(WSAPROTOCOL_INFO)));
				}
				return list;
			}
			finally {
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>The name-space providers of the Winsock catalog (WSAStartup must have run).</summary>
		public static List<WSANAMESPACE_INFO> GetNamespaceProviders()
		{
			int length = 0;
			// Same two-call sizing as GetProtocolProviders, with the arguments in the other order.
			WSAEnumNameSpaceProviders(ref length, IntPtr.Zero);
			IntPtr buffer = Marshal.AllocHGlobal(length);
			try {
				int count = WSAEnumNameSpaceProviders(ref length, buffer);
				if (count == SOCKET_ERROR) {
					throw new Win32Exception(WSAGetLastError());
				}
				List<WSANAMESPACE_INFO> list = new List<WSANAMESPACE_INFO>();
				int size = Marshal.SizeOf(typeof(WSANAMESPACE_INFO));
				for (int i = 0; i < count; i++) {
					list.Add((WSANAMESPACE_INFO)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(WSANAMESPACE_INFO)));
				}
				return list;
			}
			finally {
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>The DLL path of a transport provider; null when Winsock does not know it.</summary>
		public static string GetProviderPath(Guid provider)
		{
			StringBuilder path = new StringBuilder(260);
			int length = path.Capacity, error;
			// A nonzero return means Winsock has no path for this provider; the error code and the
			// returned length are not used.
			return WSCGetProviderPath(ref provider, path, ref length, out error) == 0 ? path.ToString() : null;
		}

		#endregion

		#region Sessions and shares

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SESSION_INFO_502
		{
			public string sesi502_cname;
			public string sesi502_username;
			public int sesi502_num_opens;
			public int sesi502_time;
			public int sesi502_idle_time;
			public int sesi502_user_flags;
			public string sesi502_cltype_name;
			public string sesi502_transport;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHARE_INFO_502
		{
			public string shi502_netname;
			public int shi502_type;
			public string shi502_remark;
			public int shi502_permissions;
			public int shi502_max_uses;
			public int shi502_current_uses;
			public string shi502_path;
			public string shi502_passwd;
			public int shi502_reserved;
			public IntPtr shi502_security_descriptor;
		}

		/// <summary>
		/// -1 asks netapi32 to allocate as much as all entries need, so one call returns everything
		/// and the resume handle is never passed back.
		/// </summary>
		const int MAX_PREFERRED_LENGTH = -1;

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		static extern int NetSessionEnum(string server, string client, string user, int level, out IntPtr buffer, int prefmaxlen,
			out int entriesread, out int totalentries, ref int resume_handle);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		static extern int NetShareEnum(string server, int level, out IntPtr buffer, int prefmaxlen, out int entriesread, out int totalentries, ref int resume_handle);

		[DllImport("netapi32.dll")]
		static extern int NetApiBufferFree(IntPtr buffer);

		/// <summary>
		/// Copies count consecutive structs out of an unmanaged buffer; the buffer stays owned by
		/// the caller.
		/// </summary>
		static T[] ReadArray<T>(IntPtr buffer, int count)
		{
			T[] items = new T[count];
			int size = Marshal.SizeOf(typeof(T));
			for (int i = 0; i < count; i++) {
				items[i] = (T)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(T));
			}
			return items;
		}

		/// <summary>The sessions other computers have open on this one (needs administrator rights).</summary>
		public static SESSION_INFO_502[] EnumSessions()
		{
			IntPtr buffer;
			int read, total, resume = 0;
			// Null server, client and user select every session on this computer, and level 502
			// matches the SESSION_INFO_502 layout.
			int err = NetSessionEnum(null, null, null, 502, out buffer, MAX_PREFERRED_LENGTH, out read, out total, ref resume);
			try {
				if (err != 0) {
					throw new Win32Exception(err);
				}
				// Only read entries were returned in this buffer; total is not used.
				return ReadArray<SESSION_INFO_502>(buffer, read);
			}
			finally {
				// A buffer the API returned is freed even when err is an error, and after
				// ReadArray has copied the strings out of it.
				if (buffer != IntPtr.Zero) {
					NetApiBufferFree(buffer);
				}
			}
		}

		/// <summary>The shares of this computer.</summary>
		public static SHARE_INFO_502[] EnumShares()
		{
			IntPtr buffer;
			int read, total, resume = 0;
			// Level 502 matches SHARE_INFO_502, whose security descriptor pointer is copied as a
			// raw IntPtr into the freed buffer.
			int err = NetShareEnum(null, 502, out buffer, MAX_PREFERRED_LENGTH, out read, out total, ref resume);
			try {
				if (err != 0) {
					throw new Win32Exception(err);
				}
				return ReadArray<SHARE_INFO_502>(buffer, read);
			}
			finally {
				if (buffer != IntPtr.Zero) {
					NetApiBufferFree(buffer);
				}
			}
		}

		/// <summary>The share type as text: disk, print queue, device or IPC, with "special" (admin $ share) and "temporary" added.</summary>
		public static string ConvertShareType(int type)
		{
			// STYPE_SPECIAL is the sign bit, so it needs unchecked to fit in an int.
			const int STYPE_SPECIAL = unchecked((int)0x80000000), STYPE_TEMPORARY = 0x40000000;
			string[] names = { "Disk drive", "Print queue", "Communication device", "IPC" };
			// The low byte indexes names: 3 gives "IPC", 0x80000000 gives "Disk drive, special",
			// and 5 gives "Unknown (5)"; the two flag bits are tested separately below.
			int basic = type & 0xFF;
			string text = basic < names.Length ? names[basic] : "Unknown (" + basic + ")";
			if ((type & STYPE_SPECIAL) != 0) {
				text += ", special";
			}
			if ((type & STYPE_TEMPORARY) != 0) {
				text += ", temporary";
			}
			return text;
		}

		#endregion

		/// <summary>
		/// Whether the computer has an IPv4 network connection: a working interface, other than
		/// loopback, with an IPv4 address.
		/// </summary>
		public class IsNetv4Connected
		{
			public bool Status { get; private set; }

			/// <summary>
			/// Status is computed once here and stays false when no interface qualifies; a new
			/// instance is needed for a fresh answer.
			/// </summary>
			public IsNetv4Connected()
			{
				foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
					// Interfaces that are not up, and loopback, can't count as a network
					// connection.
					if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) {
						continue;
					}
					foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses) {
						if (address.Address.AddressFamily == AddressFamily.InterNetwork) {
							// The first IPv4 unicast address ends the search; IPv6-only interfaces
							// leave Status false.
							Status = true;
							return;
						}
					}
				}
			}
		}
	}
}
