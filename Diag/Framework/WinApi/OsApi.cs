using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// System-wide calls: clock, metrics, OS release checks.
	/// </summary>
	public static class OsApi
	{
		[StructLayout(LayoutKind.Sequential)]
		struct SYSTEMTIME
		{
			public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
		}

		[DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
		static extern bool SetSystemTimeNative(ref SYSTEMTIME time);

		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(int index);

		/// <summary>Sets the system clock (needs the system-time privilege); false when refused.</summary>
		public static bool SetSystemTime(DateTime utc)
		{
			utc = utc.ToUniversalTime();
			SYSTEMTIME st = new SYSTEMTIME {
				wYear = (ushort)utc.Year, wMonth = (ushort)utc.Month, wDayOfWeek = (ushort)utc.DayOfWeek, wDay = (ushort)utc.Day,
				wHour = (ushort)utc.Hour, wMinute = (ushort)utc.Minute, wSecond = (ushort)utc.Second, wMilliseconds = (ushort)utc.Millisecond,
			};
			return SetSystemTimeNative(ref st);
		}

		/// <summary>False only on Windows XP without a service pack (5.1, no service pack).</summary>
		public static bool IsNotXpRTM()
		{
			OperatingSystem os = Environment.OSVersion;
			return !(os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 1 && string.IsNullOrEmpty(os.ServicePack));
		}
	}
}
