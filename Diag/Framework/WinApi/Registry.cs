using System;
using System.Runtime.InteropServices;
using System.Text;

using Alvovio.Diag.Framework.Win;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// advapi32 registry calls on raw key handles.
	/// </summary>
	public static class Registry
	{
		[Flags]
		public enum RegistrySam
		{
			QueryValue = 0x0001,
			EnumerateSubKeys = 0x0008,
			Read = 0x20019,
			Wow64_64Key = 0x0100,
			Wow64_32Key = 0x0200,
		}

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		public static extern WinError RegOpenKeyEx(IntPtr key, string sub_key, int options, RegistrySam sam, out IntPtr result);

		[DllImport("advapi32.dll")]
		public static extern WinError RegCloseKey(IntPtr key);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		static extern WinError RegEnumValue(IntPtr key, uint index, StringBuilder name, ref int name_len, IntPtr reserved, IntPtr type, IntPtr data, IntPtr data_len);

		/// <summary>The name of the value at index; ERROR_NO_MORE_ITEMS past the last one.</summary>
		public static WinError RegEnumValue(IntPtr key, uint index, out string name)
		{
			// Value names are at most 16383 characters.
			StringBuilder sb = new StringBuilder(16384);
			int len = sb.Capacity;
			WinError err = RegEnumValue(key, index, sb, ref len, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			name = err == WinError.SUCCESS ? sb.ToString() : null;
			return err;
		}
	}
}
