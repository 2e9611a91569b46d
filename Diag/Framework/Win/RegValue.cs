/*
 * Wraps one registry value as a kind plus a .NET object. FromRegistry takes what
 * RegistryKey.GetValue returned, with its RegistryValueKind, and stores DWORD data as uint and
 * QWORD data as ulong. ToRegistry turns these back into the signed form RegistryKey.SetValue
 * takes. StringValue and Data give text and byte views of the same object.
 */
using System;
using System.Text;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// Registry value types, valued as the Windows REG_* codes. Unknown stands for raw data of any
	/// other type; NoChange marks a value that is not to be written.
	/// </summary>
	public enum RegValueKind
	{
		/// <summary>
		/// The negative members lie outside the non-negative REG_* codes, so they never clash with
		/// a real type.
		/// </summary>
		NoChange = -2,
		Unknown = -1,
		None = 0,
		String = 1,
		StringExpand = 2,
		Binary = 3,
		Dword = 4,
		MultiString = 7,
		Qword = 11,

		/// <summary>
		/// These aliases share numbers with the names above, so a switch may name only one of each
		/// pair.
		/// </summary>
		REG_SZ = String,
		REG_DWORD = Dword,
		DWord = Dword,
	}

	/// <summary>
	/// One named registry value and its data.
	/// </summary>
	public class RegValue
	{
		public string Name { get; private set; }

		public RegValueKind Kind { get; private set; }

		private readonly object _Value;

		protected internal RegValue(string name, RegValueKind kind, object value)
		{
			Name = name ?? "";
			Kind = kind;
			_Value = value;
		}

		/// <summary>The data as .NET object: string, string[], uint, ulong or byte[].</summary>
		public object GetValue()
		{
			return _Value;
		}

		public string StringValue
		{
			get {
				if (_Value is string[]) {
					// A multi-string becomes one text with a newline between items, for example
					// {"a","b"} gives "a\nb".
					return string.Join("\n", (string[])_Value);
				}
				if (_Value is byte[]) {
					// Binary data becomes hyphenated hex, for example {0x01,0xAB} gives "01-AB".
					return BitConverter.ToString((byte[])_Value);
				}
				return _Value == null ? null : _Value.ToString();
			}
		}

		public uint DwordValue { get { return Convert.ToUInt32(_Value); } }

		/// <summary>
		/// The value is read as 64 bits and cut to its low 32. A uint 0xFFFFFFFF gives -1.
		/// </summary>
		public int IntValue { get { return unchecked((int)Convert.ToUInt64(_Value)); } }

		/// <summary>The data in its registry byte form.</summary>
		public byte[] Data
		{
			get {
				if (_Value is byte[]) {
					return (byte[])_Value;
				}
				if (_Value is uint) {
					return BitConverter.GetBytes((uint)_Value);
				}
				if (_Value is ulong) {
					return BitConverter.GetBytes((ulong)_Value);
				}
				if (_Value is string[]) {
					// This follows the multi-string layout: a NUL after each item, then one more.
					// {"a","b"} gives 5 UTF-16 chars, which is 10 bytes.
					return Encoding.Unicode.GetBytes(string.Join("\0", (string[])_Value) + "\0\0");
				}
				// A single string gets one terminating NUL, so "ab" gives 6 bytes. A null value
				// gives an empty array.
				return _Value == null ? new byte[0] : Encoding.Unicode.GetBytes(_Value + "\0");
			}
		}

		/// <summary>Wraps data read from the registry in a value of the matching kind.</summary>
		internal static RegValue FromRegistry(string name, Microsoft.Win32.RegistryValueKind kind, object data)
		{
			switch (kind) {
			case Microsoft.Win32.RegistryValueKind.String: return new RegString(name, (string)data);
			case Microsoft.Win32.RegistryValueKind.ExpandString: return new RegExpandString(name, (string)data);
			// The managed API returns DWORD data as Int32. The unchecked cast keeps the bits, so
			// -1 becomes 0xFFFFFFFF.
			case Microsoft.Win32.RegistryValueKind.DWord: return new RegDword(name, unchecked((uint)Convert.ToInt32(data)));
			case Microsoft.Win32.RegistryValueKind.QWord: return new RegValue(name, RegValueKind.Qword, unchecked((ulong)Convert.ToInt64(data)));
			case Microsoft.Win32.RegistryValueKind.MultiString: return new RegValue(name, RegValueKind.MultiString, data);
			case Microsoft.Win32.RegistryValueKind.Binary: return new RegBinary(name, (byte[])data);
			}
			// Other kinds keep their raw bytes when the data is a byte array, and an empty array
			// otherwise.
			return new RegUnknown(name, data as byte[] ?? new byte[0], RegValueKind.Unknown);
		}

		/// <summary>The data and type in the form RegistryKey.SetValue takes.</summary>
		internal object ToRegistry(out Microsoft.Win32.RegistryValueKind kind)
		{
			switch (Kind) {
			case RegValueKind.String: kind = Microsoft.Win32.RegistryValueKind.String; return _Value;
			case RegValueKind.StringExpand: kind = Microsoft.Win32.RegistryValueKind.ExpandString; return _Value;
			// _Value must be a boxed uint here, since unboxing any other type throws
			// InvalidCastException. SetValue wants an int, so 0xFFFFFFFF goes back as -1.
			case RegValueKind.Dword: kind = Microsoft.Win32.RegistryValueKind.DWord; return unchecked((int)(uint)_Value);
			case RegValueKind.Qword: kind = Microsoft.Win32.RegistryValueKind.QWord; return unchecked((long)(ulong)_Value);
			case RegValueKind.MultiString: kind = Microsoft.Win32.RegistryValueKind.MultiString; return _Value;
			case RegValueKind.Binary: kind = Microsoft.Win32.RegistryValueKind.Binary; return _Value;
			}
			// Unknown, NoChange and None pass their object through unchanged.
			kind = Microsoft.Win32.RegistryValueKind.Unknown;
			return _Value;
		}
	}

	public class RegString : RegValue
	{
		public RegString(string name, string value) : base(name, RegValueKind.String, value) { }
	}

	public class RegExpandString : RegValue
	{
		public RegExpandString(string name, string value) : base(name, RegValueKind.StringExpand, value) { }
	}

	public class RegDword : RegValue
	{
		public RegDword(string name, uint value) : base(name, RegValueKind.Dword, value) { }
	}

	public class RegBinary : RegValue
	{
		public RegBinary(string name, byte[] value) : base(name, RegValueKind.Binary, value) { }
	}

	public class RegUnknown : RegValue
	{
		public RegUnknown(string name, byte[] value, RegValueKind kind) : base(name, kind, value) { }
	}
}
