/*
 * Works out the platform once, when the shared Current instance is built. IsUnixType is true for
 * both Unix and Mac.
 */
using System;
using System.IO;
using System.Security.Principal;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// Facts about the operating system this process runs on.
	/// </summary>
	public class OsProperties
	{
		public static OsProperties Current { get; } = new OsProperties();

		public PlatformId CodePlatform { get; private set; }
		public bool IsUnixType { get { return CodePlatform == PlatformId.Unix || CodePlatform == PlatformId.Mac; } }
		public string UserTempPath { get { return Path.GetTempPath(); } }

		OsProperties()
		{
			// Any platform other than Unix or MacOSX, including every Win32 value, is recorded as
			// Windows.
			switch (Environment.OSVersion.Platform) {
				case PlatformID.Unix: CodePlatform = PlatformId.Unix; break;
				case PlatformID.MacOSX: CodePlatform = PlatformId.Mac; break;
				default: CodePlatform = PlatformId.Windows; break;
			}
		}

		public bool IsUserAnAdmin()
		{
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
