using System;
using System.Runtime.InteropServices;
using System.Security;

using Alvovio.Help;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// A secret (password, token) held in a SecureString, so the text stays encrypted in memory
	/// until GetStringInsecure is called.
	/// </summary>
	public class SdSecureString : SdSecureStringBase
	{
		private SecureString _Value;

		public SdSecureString()
		{
			_Value = new SecureString();
		}

		public SdSecureString(string s) : this()
		{
			SetFrom(s);
		}

		public SdSecureString(char[] chars) : this()
		{
			foreach (char c in chars) {
				_Value.AppendChar(c);
			}
		}

		/// <summary>Takes a copy of another secret.</summary>
		public SdSecureString(SdSecureString that)
		{
			_Value = that == null || that._Value == null ? new SecureString() : that._Value.Copy();
		}

		/// <summary>
		/// Takes ownership of a SecureString (as returned by Detach). SecureString keeps its data
		/// protected in memory (DPAPI on Windows), which is what add_crypt_protect asks for.
		/// </summary>
		public SdSecureString(SecureString value, bool add_crypt_protect = false)
		{
			_Value = value ?? new SecureString();
		}

		/// <summary>
		/// Copies the password out of a password box (any object with a SecurePassword property,
		/// as the WPF PasswordBox has); named by object so that this class needs no UI assembly.
		/// </summary>
		public SdSecureString(object password_box)
		{
			SecureString s = password_box == null ? null :
				password_box.GetType().GetProperty("SecurePassword").GetValue(password_box, null) as SecureString;
			_Value = s ?? new SecureString();
		}

		public override int Length { get { return _Value == null ? 0 : _Value.Length; } }

		public override SdSecureStringBase SetFrom(string s)
		{
			_Value.Clear();
			if (s != null) {
				foreach (char c in s) {
					_Value.AppendChar(c);
				}
			}
			return this;
		}

		public override string GetStringInsecure()
		{
			if (_Value == null || _Value.Length == 0) {
				return string.Empty;
			}
			IntPtr p = Marshal.SecureStringToGlobalAllocUnicode(_Value);
			try {
				return Marshal.PtrToStringUni(p, _Value.Length);
			}
			finally {
				Marshal.ZeroFreeGlobalAllocUnicode(p);
			}
		}

		/// <summary>
		/// The secret as UTF-8 text escaped for a JSON string, NUL-terminated, in unmanaged memory
		/// that the caller disposes; no managed string of the secret is made.
		/// </summary>
		public UnmanagedMemoryBlock GetUTF8StrForJSON()
		{
			int n = Length;
			// At most 6 bytes a char (\u00XX for a control char), plus the NUL.
			var block = new HGlobalMemoryBlock(n * 6 + 1);
			int used = 0;
			Action<byte> put = b => Marshal.WriteByte(block.PtrAt(used++), b);
			var bytes = new byte[4];
			IntPtr p = n == 0 ? IntPtr.Zero : Marshal.SecureStringToGlobalAllocUnicode(_Value);
			try {
				for (int i = 0; i < n; i++) {
					char c = (char)Marshal.ReadInt16(p, i * 2);
					if (c == '"' || c == '\\') {
						put((byte)'\\');
						put((byte)c);
					}
					else if (c < 0x20) {
						foreach (char e in "\\u00" + ((int)c).ToString("x2")) {
							put((byte)e);
						}
					}
					else {
						int count = char.IsHighSurrogate(c) && i + 1 < n
							? System.Text.Encoding.UTF8.GetBytes(new[] { c, (char)Marshal.ReadInt16(p, ++i * 2) }, 0, 2, bytes, 0)
							: System.Text.Encoding.UTF8.GetBytes(new[] { c }, 0, 1, bytes, 0);
						for (int k = 0; k < count; k++) {
							put(bytes[k]);
						}
					}
				}
				put(0);
			}
			finally {
				Array.Clear(bytes, 0, bytes.Length);
				if (p != IntPtr.Zero) {
					Marshal.ZeroFreeGlobalAllocUnicode(p);
				}
			}
			block.Reallocate(used);
			return block;
		}

		/// <summary>Hands the secret over to the caller; this object is empty afterwards.</summary>
		public SecureString Detach()
		{
			SecureString s = _Value;
			_Value = new SecureString();
			return s;
		}

		public override void Dispose()
		{
			if (_Value != null) {
				_Value.Dispose();
				_Value = null;
			}
		}
	}
}
