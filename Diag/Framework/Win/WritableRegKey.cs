using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// A registry key opened for writing.
	/// </summary>
	public class WritableRegKey : RegKey
	{
		public enum DesiredAccess
		{
			AllAccess,
		}

		protected WritableRegKey(RegistryKey key, RegPath path, SystemView view) : base(key, path, view) { }

		/// <summary>Opens a key for writing; a missing key is created when create is set, else null is returned.</summary>
		public static WritableRegKey Open(string key_path, SystemView view, DesiredAccess access, bool create)
		{
			return Open(new RegPath(key_path), view, access, create);
		}

		public static WritableRegKey Open(RegHive hive, string key_path, SystemView view, DesiredAccess access, bool create)
		{
			return Open(new RegPath(hive, key_path), view, access, create);
		}

		static WritableRegKey Open(RegPath path, SystemView view, DesiredAccess access, bool create)
		{
			RegistryKey key = create ? CreateRegistryKey(path, view) : OpenRegistryKey(path, view, true);
			return key == null ? null : new WritableRegKey(key, path, view);
		}

		/// <summary>Opens the key for writing, creating it and its missing parents.</summary>
		public static WritableRegKey CreateKey(RegHive hive, string key_path, SystemView view)
		{
			return Open(new RegPath(hive, key_path), view, DesiredAccess.AllAccess, true);
		}

		static RegistryKey CreateRegistryKey(RegPath path, SystemView view)
		{
			return Call(() => {
				RegistryKey root = RegistryKey.OpenBaseKey(ToRegistryHive(path.Hive), ToRegistryView(view));
				if (path.IsHiveRoot) {
					return root;
				}
				using (root) {
					return root.CreateSubKey(path.KeyPath);
				}
			});
		}

		/// <summary>Writes a value under key_path, creating the key if needed.</summary>
		public static void SetValue(string key_path, RegValue value, SystemView view)
		{
			using (WritableRegKey key = Open(key_path, view, DesiredAccess.AllAccess, true)) {
				key.SetValue(value);
			}
		}

		/// <summary>Deletes a value; a missing key or value is no error.</summary>
		public static void DeleteValue(string key_path, string value_name, SystemView view)
		{
			using (WritableRegKey key = Open(key_path, view, DesiredAccess.AllAccess, false)) {
				if (key != null) {
					Call(() => { key._Key.DeleteValue(value_name, false); return true; });
				}
			}
		}

		public WritableRegKey CreateSubkey(string name)
		{
			RegistryKey key = Call(() => _Key.CreateSubKey(name));
			return new WritableRegKey(key, new RegPath(Path, name), View);
		}

		public void SetValue(RegValue value)
		{
			RegistryValueKind kind;
			object data = value.ToRegistry(out kind);
			Call(() => { _Key.SetValue(value.Name, data, kind); return true; });
		}

		/// <summary>Writes a string value, or a DWORD for an integer.</summary>
		public void SetValue(string name, object value)
		{
			Call(() => { _Key.SetValue(name, value); return true; });
		}

		public bool TrySetValue(RegValue value)
		{
			try {
				SetValue(value);
				return true;
			}
			catch (Win32Exception) {
				return false;
			}
		}

		public bool DeleteSubkeyTree(string name)
		{
			try {
				Call(() => { _Key.DeleteSubKeyTree(name, false); return true; });
				return true;
			}
			catch (Win32Exception) {
				return false;
			}
		}

		/// <summary>Deletes this key, which must have no subkeys left; false when that fails.</summary>
		public bool DeleteSelf()
		{
			if (Path.IsHiveRoot) {
				return false;
			}
			try {
				Close();
				using (RegistryKey parent = OpenRegistryKey(Path.Parent, View, true)) {
					if (parent == null) {
						return false;
					}
					Call(() => { parent.DeleteSubKey(Path.KeyName, true); return true; });
				}
				return true;
			}
			catch (Win32Exception) {
				return false;
			}
			catch (InvalidOperationException) {
				return false;
			}
			catch (ArgumentException) {
				return false;
			}
		}
	}
}
