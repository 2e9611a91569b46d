namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Which 32/64-bit view of the registry and file system an operation uses. The program runs as
	/// a native process, so the current view is the native view and the opposite view is the WOW64
	/// (32-bit) view. Default leaves redirection as the process has it. Callers name the views in
	/// several forms; each other name below stands for one of these.
	/// </summary>
	[System.Flags]
	public enum SystemView
	{
		Default = 0,
		Native = 1,
		Wow64 = 2,
		Both = Native | Wow64,

		CurrentView = Native,
		OppositeView = Wow64,
		Merged = Both,

		// native (64-bit) view
		Bit64 = Native, x64 = Native, Win64 = Native, b64Bit = Native, System64Bit = Native, Registry64 = Native,
		View64 = Native, Wow64_64Key = Native, Native64 = Native, Real = Native, Actual = Native, Host = Native,
		Unrestricted = Native, SDV_SYSTEM_NATIVE = Native,

		// 32-bit view
		Bit32 = Wow64, x86 = Wow64, Win32 = Wow64, x32on32 = Wow64, Native64on32 = Wow64, AltView = Wow64, Reverse = Wow64,

		// both views
		Host64OrHost32BothView = Both, Ps64Or32 = Both,

		// the process's own view
		Normal = Default, Effective = Default, Shared = Default, System = Default, Details = Default, SDV_SYSTEM_WINAPI = Default,
	}
}
