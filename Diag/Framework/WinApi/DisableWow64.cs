/*
 * Turns off WOW64 file system redirection for the life of an instance when asked, and Dispose
 * restores it with the value that the disable call saved.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.Diag.Framework.WinApi
{
	class DisableWow64 : IDisposable
	{
		[DllImport("kernel32.dll", SetLastError=true)]
		static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

		[DllImport("kernel32.dll", SetLastError=true)]
		static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

		/// <summary>
		/// Set once the entry point is missing, so that later instances skip the call.
		/// </summary>
		static bool _Wow64DisableException = false;

		bool wow64_disabled = false;
		IntPtr wow64 = IntPtr.Zero;

		public DisableWow64(bool disable_wow64)
		{
			if (disable_wow64 && !_Wow64DisableException)
			{
				try
				{
					wow64_disabled = Wow64DisableWow64FsRedirection(ref wow64);
				}
				catch (System.EntryPointNotFoundException)
				{
					// WOW64 redirection is not turned on when this is not 64 bit OS. Hence ignore.
					_Wow64DisableException = true;
				}
			}
		}

		~DisableWow64()
		{
			if (wow64_disabled)
			{
				SdMessageBox.Show("Assert failed: DisableWow64 not disposed.");
				Dispose();
			}
		}

		public void Dispose()
		{
			if (wow64_disabled)
			{
				// Reverts with the saved value. Clearing the flag makes a second Dispose, or the
				// finalizer after it, do nothing.
				Wow64RevertWow64FsRedirection(wow64);
				wow64_disabled = false;
			}
		}
	}
}
