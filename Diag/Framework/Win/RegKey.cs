using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// An open registry key (read access) in one 32/64-bit view. Open returns null for a key that
	/// does not exist; other failures throw Win32Exception with the Win32 error code.
	/// </summary>
	public class RegKey : IDisposable
	{
		protected RegistryKey _Key;

		public RegPath Path { get; private set; }

		/// <summary>The key's own name, the last part of its path.</summary>
		public string Name { get { return Path.KeyName; } }

		public SystemView View { get; private set; }

		internal RegistryKey RegistryKey { get { return _Key; } }

		protected RegKey(RegistryKey key, RegPath path, SystemView view)
		{
			_Key = key;
			Path = path;
			View = view;
		}

		#region Open

		public static RegKey Open(string key_path)
		{
			return Open(new RegPath(key_path), SystemView.Default);
		}

		public static RegKey Open(string key_path, SystemView view)
		{
			return Open(new RegPath(key_path), view);
		}

		public static RegKey Open(RegHive hive)
		{
			return Open(new RegPath(hive), SystemView.Default);
		}

		public static RegKey Open(RegHive hive, SystemView view)
		{
			return Open(new RegPath(hive), view);
		}

		public static RegKey Open(RegHive hive, string key_path, SystemView view)
		{
			return Open(new RegPath(hive, key_path), view);
		}

		public static RegKey Open(RegPath path)
		{
			return Open(path, SystemView.Default);
		}

		public static RegKey Open(RegPath path, SystemView view)
		{
			RegistryKey key = OpenRegistryKey(path, view, false);
			return key == null ? null : new RegKey(key, path, view);
		}

		/// <summary>
		/// True with a key, or true with null when the key does not exist; false with the error
		/// code when it cannot be opened.
		/// </summary>
		public static bool TryOpen(RegPath path, SystemView view, out RegKey key, out WinError error)
		{
			key = null;
			error = WinError.SUCCESS;
			try {
				key = Open(path, view);
				return true;
			}
			catch (Win32Exception e) {
				error = (WinError)e.NativeErrorCode;
				return false;
			}
		}

		/// <summary>Opens a hive root; false when it cannot be opened.</summary>
		public static bool TryOpen(RegHive hive, SystemView view, ref RegKey key)
		{
			try {
				key = Open(hive, view);
				return key != null;
			}
			catch (Win32Exception) {
				return false;
			}
		}

		/// <summary>Reads one value; false when the key or value is missing or unreadable.</summary>
		public static bool TryGetValue(string key_path, string value_name, SystemView view, out RegValue value)
		{
			value = null;
			try {
				using (RegKey key = Open(key_path, view)) {
					return key != null && key.TryGetValue(value_name, out value);
				}
			}
			catch (Win32Exception) {
				return false;
			}
		}

		internal static RegistryKey OpenRegistryKey(RegPath path, SystemView view, bool writable)
		{
			return Call(() => {
				RegistryKey root = RegistryKey.OpenBaseKey(ToRegistryHive(path.Hive), ToRegistryView(view));
				if (path.IsHiveRoot) {
					return root;
				}
				using (root) {
					return root.OpenSubKey(path.KeyPath, writable);
				}
			});
		}

		internal static RegistryHive ToRegistryHive(RegHive hive)
		{
			switch (hive) {
			case RegHive.HKEY_CLASSES_ROOT: return RegistryHive.ClassesRoot;
			case RegHive.HKEY_CURRENT_USER: return RegistryHive.CurrentUser;
			case RegHive.HKEY_LOCAL_MACHINE: return RegistryHive.LocalMachine;
			case RegHive.HKEY_USERS: return RegistryHive.Users;
			case RegHive.HKEY_CURRENT_CONFIG: return RegistryHive.CurrentConfig;
			}
			throw new ArgumentException("Invalid hive");
		}

		internal static RegistryView ToRegistryView(SystemView view)
		{
			switch (view) {
			case SystemView.Native: return RegistryView.Registry64;
			case SystemView.Wow64: return RegistryView.Registry32;
			}
			return RegistryView.Default;
		}

		/// <summary>Runs a registry call, turning its managed exceptions into Win32Exception.</summary>
		internal static T Call<T>(Func<T> fn)
		{
			try {
				return fn();
			}
			catch (SecurityException) {
				throw new Win32Exception((int)WinError.ERROR_ACCESS_DENIED);
			}
			catch (UnauthorizedAccessException) {
				throw new Win32Exception((int)WinError.ERROR_ACCESS_DENIED);
			}
			catch (IOException e) {
				throw new Win32Exception(e.HResult & 0xFFFF);
			}
		}

		#endregion

		#region Subkeys and values

		public ICollection<string> SubkeyNames
		{
			get { return Call(() => _Key.GetSubKeyNames()); }
		}

		public ICollection<string> ValueNames
		{
			get { return Call(() => _Key.GetValueNames()); }
		}

		/// <summary>The subkeys that can be opened.</summary>
		public ICollection<RegKey> Subkeys
		{
			get {
				List<RegKey> list = new List<RegKey>();
				foreach (string name in SubkeyNames) {
					RegKey key = OpenSubkey(name);
					if (key != null) {
						list.Add(key);
					}
				}
				return list;
			}
		}

		public ICollection<RegValue> Values
		{
			get {
				List<RegValue> list = new List<RegValue>();
				foreach (string name in ValueNames) {
					RegValue value = GetValue(name);
					if (value != null) {
						list.Add(value);
					}
				}
				return list;
			}
		}

		/// <summary>Opens a subkey in this key's view; null when it does not exist.</summary>
		public RegKey OpenSubkey(string name)
		{
			RegistryKey key = Call(() => _Key.OpenSubKey(name, false));
			return key == null ? null : new RegKey(key, new RegPath(Path, name), View);
		}

		/// <summary>The value (null or "" for the default value); null when it does not exist.</summary>
		public RegValue GetValue(string name)
		{
			return Call(() => {
				object data = _Key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				if (data == null && !string.IsNullOrEmpty(name)) {
					// Value names are case-insensitive; an emulated registry may match them exactly only.
					name = Array.Find(_Key.GetValueNames(), n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
					data = name == null ? null : _Key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				}
				if (data == null) {
					return null;
				}
				return RegValue.FromRegistry(name, _Key.GetValueKind(name), data);
			});
		}

		public bool TryGetValue(string name, out RegValue value)
		{
			try {
				value = GetValue(name);
			}
			catch (Win32Exception) {
				value = null;
			}
			return value != null;
		}

		/// <summary>A string value's text; default_value when it is missing or not a string.</summary>
		public string GetStringValue(string name, string default_value)
		{
			RegValue value;
			if (TryGetValue(name, out value) && (value.Kind == RegValueKind.String || value.Kind == RegValueKind.StringExpand)) {
				return value.StringValue;
			}
			return default_value;
		}

		/// <summary>When the key was last written; DateTime.MinValue where the system does not say.</summary>
		public DateTime LastWriteTime
		{
			get {
				if (!Native.IsWindows) {
					return DateTime.MinValue;
				}
				return Native.QueryLastWriteTime(_Key.Handle);
			}
		}

		#endregion

		#region Identity and links

		/// <summary>True when both handles refer to the same registry key (for example HKCU and its HKEY_USERS key).</summary>
		public bool IsIdenticalTo(RegKey other)
		{
			if (other == null) {
				return false;
			}
			if (!Native.IsWindows) {
				return string.Equals(_Key.Name, other._Key.Name, StringComparison.OrdinalIgnoreCase);
			}
			return string.Equals(Native.QueryKeyName(_Key.Handle), Native.QueryKeyName(other._Key.Handle), StringComparison.OrdinalIgnoreCase);
		}

		public enum KeyCompareResult
		{
			/// <summary>Both addresses open the same key.</summary>
			Expected,
			/// <summary>The keys differ while their parents are the same key.</summary>
			Different,
			/// <summary>The keys differ because their parents already differ.</summary>
			DifferentAncestors,
		}

		/// <summary>Compares the keys two addresses open; throws Win32Exception when one cannot be opened.</summary>
		public static KeyCompareResult CompareKeys(RegPath key1, SystemView view1, RegPath key2, SystemView view2)
		{
			using (RegKey k1 = Open(key1, view1))
			using (RegKey k2 = Open(key2, view2)) {
				if (k1 == null || k2 == null) {
					throw new Win32Exception((int)WinError.ERROR_FILE_NOT_FOUND);
				}
				if (k1.IsIdenticalTo(k2)) {
					return KeyCompareResult.Expected;
				}
			}
			if (key1.IsHiveRoot || key2.IsHiveRoot) {
				return KeyCompareResult.Different;
			}
			return CompareKeys(key1.Parent, view1, key2.Parent, view2) == KeyCompareResult.Expected
				? KeyCompareResult.Different : KeyCompareResult.DifferentAncestors;
		}

		public static bool TryCompareKeys(RegPath key1, SystemView view1, RegPath key2, SystemView view2, out KeyCompareResult result)
		{
			try {
				result = CompareKeys(key1, view1, key2, view2);
				return true;
			}
			catch (Win32Exception) {
				result = KeyCompareResult.Different;
				return false;
			}
		}

		/// <summary>
		/// True when the key is a registry symbolic link, with the NT path it points to. Only Windows
		/// has registry links.
		/// </summary>
		public static bool TryGetSymlinkTarget(RegPath key, out string target)
		{
			target = null;
			if (!Native.IsWindows) {
				return false;
			}
			using (SafeRegistryHandle h = Native.OpenLink(key)) {
				return Native.QueryLinkValue(h, out target);
			}
		}

		/// <summary>The last write time of a link key itself.</summary>
		public static DateTime GetSymlinkModifiedTime(RegPath key)
		{
			if (!Native.IsWindows) {
				throw new Win32Exception((int)WinError.ERROR_FILE_NOT_FOUND);
			}
			using (SafeRegistryHandle h = Native.OpenLink(key)) {
				return Native.QueryLastWriteTime(h);
			}
		}

		#endregion

		public void Close()
		{
			if (_Key != null) {
				_Key.Close();
				_Key = null;
			}
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>advapi32/ntdll calls that the managed registry API does not offer.</summary>
		internal static class Native
		{
			public static bool IsWindows { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

			const int KEY_QUERY_VALUE = 0x0001;
			const int REG_OPTION_OPEN_LINK = 0x0008;
			const int REG_LINK = 6;
			const int KeyNameInformation = 3;

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
			static extern int RegOpenKeyEx(IntPtr hKey, string subKey, int options, int samDesired, out SafeRegistryHandle result);

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
			static extern int RegQueryValueEx(SafeRegistryHandle hKey, string valueName, IntPtr reserved, out int type, byte[] data, ref int dataSize);

			[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
			static extern int RegQueryInfoKey(SafeRegistryHandle hKey, IntPtr cls, IntPtr clsLen, IntPtr reserved, IntPtr subKeys, IntPtr maxSubKeyLen,
				IntPtr maxClassLen, IntPtr values, IntPtr maxValueNameLen, IntPtr maxValueLen, IntPtr securityDescriptor, out long lastWriteTime);

			[DllImport("ntdll.dll")]
			static extern int NtQueryKey(SafeRegistryHandle hKey, int infoClass, byte[] info, int length, out int resultLength);

			public static SafeRegistryHandle OpenLink(RegPath key)
			{
				SafeRegistryHandle h;
				int err = RegOpenKeyEx(StRegEnum.ToHandle(key.Hive), key.KeyPath, REG_OPTION_OPEN_LINK, KEY_QUERY_VALUE, out h);
				if (err != 0) {
					throw new Win32Exception(err);
				}
				return h;
			}

			public static bool QueryLinkValue(SafeRegistryHandle h, out string target)
			{
				target = null;
				int type, size = 0;
				if (RegQueryValueEx(h, "SymbolicLinkValue", IntPtr.Zero, out type, null, ref size) != 0 || type != REG_LINK) {
					return false;
				}
				byte[] data = new byte[size];
				int err = RegQueryValueEx(h, "SymbolicLinkValue", IntPtr.Zero, out type, data, ref size);
				if (err != 0) {
					throw new Win32Exception(err);
				}
				target = System.Text.Encoding.Unicode.GetString(data, 0, size).TrimEnd('\0');
				return true;
			}

			public static DateTime QueryLastWriteTime(SafeRegistryHandle h)
			{
				long ft;
				int err = RegQueryInfoKey(h, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero,
					IntPtr.Zero, IntPtr.Zero, out ft);
				if (err != 0) {
					throw new Win32Exception(err);
				}
				return DateTime.FromFileTime(ft);
			}

			/// <summary>The key's NT object name (\REGISTRY\...).</summary>
			public static string QueryKeyName(SafeRegistryHandle h)
			{
				byte[] info = new byte[2048];
				int len;
				int status = NtQueryKey(h, KeyNameInformation, info, info.Length, out len);
				if (status != 0) {
					throw new Win32Exception(status);
				}
				int name_len = BitConverter.ToInt32(info, 0);
				return System.Text.Encoding.Unicode.GetString(info, 4, name_len);
			}
		}
	}
}
