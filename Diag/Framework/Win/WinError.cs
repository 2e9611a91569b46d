using System.ComponentModel;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// Win32 error codes as returned by the Windows API (GetLastError, registry and trace calls).
	/// </summary>
	public enum WinError : int
	{
		SUCCESS = 0,
		Success = SUCCESS,
		OK = SUCCESS,
		ERROR_FILE_NOT_FOUND = 2,
		FILE_NOT_FOUND = ERROR_FILE_NOT_FOUND,
		ERROR_PATH_NOT_FOUND = 3,
		PATH_NOT_FOUND = ERROR_PATH_NOT_FOUND,
		ERROR_ACCESS_DENIED = 5,
	}

	public static class WinErrorExtensions
	{
		/// <summary>Throws Win32Exception with the code unless it is SUCCESS.</summary>
		public static void ThrowIfNotSuccess(this WinError error)
		{
			if (error != WinError.SUCCESS) {
				throw new Win32Exception((int)error);
			}
		}
	}
}
