/*
 * Resolves SIDs to account names and reads registry key security descriptors, using advapi32 calls
 * and .NET access-control types. The SID lookup turns the managed identifier into bytes and passes
 * fixed-size buffers to the native call. Failures come back as false rather than exceptions.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

using Alvovio.Diag.Framework.Win;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// Security descriptors and account lookups.
	/// </summary>
	public static class Permissions
	{
		/// <summary>
		/// Numbering starts at 1 to match the native values that LookupAccountSid writes into use.
		/// </summary>
		public enum SID_NAME_USE
		{
			SidTypeUser = 1,
			SidTypeGroup,
			SidTypeDomain,
			SidTypeAlias,
			SidTypeWellKnownGroup,
			SidTypeDeletedAccount,
			SidTypeInvalid,
			SidTypeUnknown,
			SidTypeComputer,
			SidTypeLabel,
		}

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool LookupAccountSid(string system, byte[] sid, StringBuilder name, ref int name_len, StringBuilder domain, ref int domain_len, out SID_NAME_USE use);

		/// <summary>The account name and domain of a SID; false when it cannot be resolved.</summary>
		public static bool LookupAccountSid(SecurityIdentifier sid, out string name, out string domain, out SID_NAME_USE use)
		{
			name = domain = null;
			use = SID_NAME_USE.SidTypeUnknown;
			byte[] bin = new byte[sid.BinaryLength];
			sid.GetBinaryForm(bin, 0);
			// Both buffers hold 256 characters. A longer name or domain makes the native call
			// fail, and the method then returns false without retrying at the size the call
			// reports.
			int name_len = 256, domain_len = 256;
			StringBuilder n = new StringBuilder(name_len), d = new StringBuilder(domain_len);
			try {
				if (!LookupAccountSid(null, bin, n, ref name_len, d, ref domain_len, out use)) {
					return false;
				}
			}
			catch (DllNotFoundException) {
				// A system without advapi32 ends up here and is treated like an unresolvable SID.
				return false;
			}
			name = n.ToString();
			domain = d.ToString();
			return true;
		}

		/// <summary>The key's security descriptor (owner, group and DACL) in binary self-relative form.</summary>
		public static byte[] RegGetKeySecurity(Win.RegKey key)
		{
			// Only owner, group and DACL are requested, so the SACL is not part of the returned
			// bytes.
			return Win.RegKey.Call(() => key.RegistryKey.GetAccessControl(AccessControlSections.Owner | AccessControlSections.Group | AccessControlSections.Access)
				.GetSecurityDescriptorBinaryForm());
		}

		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		static extern bool CloseHandleNative(IntPtr handle);

		public static bool CloseHandle(IntPtr handle)
		{
			return CloseHandleNative(handle);
		}
	}
}
