using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Alvovio.Help
{
	/// <summary>
	/// A secret (password, token); each OS registers the class that keeps it protected in memory.
	/// </summary>
	public abstract class SdSecureStringBase : IDisposable
	{
		public abstract int Length { get; }
		public abstract SdSecureStringBase SetFrom(string s);
		public abstract string GetStringInsecure();
		public abstract void Dispose();

		/// <summary>
		/// Takes the secret from a SecureString.
		/// </summary>
		public SdSecureStringBase SetFrom(SecureString s)
		{
			IntPtr p = Marshal.SecureStringToGlobalAllocUnicode(s);
			try
			{
				return SetFrom(Marshal.PtrToStringUni(p, s.Length));
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(p);
			}
		}

		public static bool IsNullOrEmpty(SdSecureStringBase s)
		{
			return s == null || s.Length == 0;
		}
	}
}
