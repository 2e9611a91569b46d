using System;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// The registry root keys, valued as their predefined HKEY handles.
	/// </summary>
	public enum RegHive : uint
	{
		HKEY_CLASSES_ROOT = 0x80000000,
		HKEY_CURRENT_USER = 0x80000001,
		HKEY_LOCAL_MACHINE = 0x80000002,
		HKEY_USERS = 0x80000003,
		HKEY_CURRENT_CONFIG = 0x80000005,

		CurrentUser = HKEY_CURRENT_USER,
		HkeyLocalMachine = HKEY_LOCAL_MACHINE,
	}

	/// <summary>
	/// Names and handles of the registry hives.
	/// </summary>
	public static class StRegEnum
	{
		public static string GetFullName(RegHive hive)
		{
			return hive.ToString();
		}

		public static string GetShortName(RegHive hive)
		{
			switch (hive) {
			case RegHive.HKEY_CLASSES_ROOT: return "HKCR";
			case RegHive.HKEY_CURRENT_USER: return "HKCU";
			case RegHive.HKEY_LOCAL_MACHINE: return "HKLM";
			case RegHive.HKEY_USERS: return "HKU";
			case RegHive.HKEY_CURRENT_CONFIG: return "HKCC";
			}
			return hive.ToString();
		}

		/// <summary>The predefined handle of the hive (HKEY_LOCAL_MACHINE and so on).</summary>
		public static IntPtr ToHandle(RegHive hive)
		{
			return new IntPtr(unchecked((int)(uint)hive));
		}

		/// <summary>Parses a full or short hive name; false when the text names no hive.</summary>
		public static bool TryParse(string name, out RegHive hive)
		{
			switch (name.ToUpperInvariant()) {
			case "HKEY_CLASSES_ROOT": case "HKCR": hive = RegHive.HKEY_CLASSES_ROOT; return true;
			case "HKEY_CURRENT_USER": case "HKCU": hive = RegHive.HKEY_CURRENT_USER; return true;
			case "HKEY_LOCAL_MACHINE": case "HKLM": hive = RegHive.HKEY_LOCAL_MACHINE; return true;
			case "HKEY_USERS": case "HKU": hive = RegHive.HKEY_USERS; return true;
			case "HKEY_CURRENT_CONFIG": case "HKCC": hive = RegHive.HKEY_CURRENT_CONFIG; return true;
			}
			hive = 0;
			return false;
		}
	}
}
