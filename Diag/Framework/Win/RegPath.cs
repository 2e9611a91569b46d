using System;
using System.Security.Cryptography;
using System.Text;

namespace Alvovio.Diag.Framework.Win
{
	/// <summary>
	/// A registry key address: hive plus key path. The key path is kept lowercase and without
	/// leading or trailing separators, so equal keys compare and hash equal.
	/// </summary>
	public class RegPath : IEquatable<RegPath>
	{
		public RegHive Hive { get; private set; }

		public string KeyPath { get; private set; }

		public RegPath(RegHive hive) : this(hive, "") { }

		public RegPath(RegHive hive, string key_path)
		{
			Hive = hive;
			KeyPath = (key_path ?? "").Trim('\\').ToLowerInvariant();
		}

		public RegPath(RegPath parent, string subkey) : this(parent.Hive, parent.IsHiveRoot ? subkey : parent.KeyPath + "\\" + subkey) { }

		/// <summary>Parses "HIVE\key\path"; the hive may be given in full or short form (HKLM).</summary>
		public RegPath(string full_path)
		{
			if (full_path == null) {
				throw new ArgumentNullException("full_path");
			}
			string path = full_path.Trim('\\');
			int sep = path.IndexOf('\\');
			RegHive hive;
			if (!StRegEnum.TryParse(sep < 0 ? path : path.Substring(0, sep), out hive)) {
				throw new ArgumentException("Invalid registry path: " + full_path, "full_path");
			}
			Hive = hive;
			KeyPath = (sep < 0 ? "" : path.Substring(sep + 1)).Trim('\\').ToLowerInvariant();
		}

		public bool IsHiveRoot { get { return KeyPath.Length == 0; } }

		public string FullPath { get { return IsHiveRoot ? StRegEnum.GetFullName(Hive) : StRegEnum.GetFullName(Hive) + "\\" + KeyPath; } }

		/// <summary>The last component of the path; empty for a hive root.</summary>
		public string KeyName
		{
			get {
				int i = KeyPath.LastIndexOf('\\');
				return i < 0 ? KeyPath : KeyPath.Substring(i + 1);
			}
		}

		/// <summary>The parent key; null for a hive root.</summary>
		public RegPath Parent
		{
			get {
				if (IsHiveRoot) {
					return null;
				}
				int i = KeyPath.LastIndexOf('\\');
				return new RegPath(Hive, i < 0 ? "" : KeyPath.Substring(0, i));
			}
		}

		/// <summary>A stable 64-bit hash of the full path (never 0), used as the first uid tried for the key.</summary>
		public long Hash
		{
			get {
				using (SHA1 sha = new SHA1CryptoServiceProvider()) {
					long h = BitConverter.ToInt64(sha.ComputeHash(Encoding.UTF8.GetBytes(FullPath)), 0);
					return h != 0L ? h : 1L;
				}
			}
		}

		/// <summary>This key's name placed under another parent; this key when new_parent is null.</summary>
		public RegPath Rebase(RegPath new_parent)
		{
			if (new_parent == null || IsHiveRoot) {
				return this;
			}
			return new RegPath(new_parent, KeyName);
		}

		public bool EqualsOrIsAncestorOf(RegPath other)
		{
			if (other == null || other.Hive != Hive) {
				return false;
			}
			return IsHiveRoot || other.KeyPath == KeyPath || other.KeyPath.StartsWith(KeyPath + "\\");
		}

		/// <summary>"key\value" text for a value under a key.</summary>
		public static string Combine(string key_path, string value_name)
		{
			return key_path.TrimEnd('\\') + "\\" + value_name;
		}

		/// <summary>Converts an NT object path (\registry\machine\..., \registry\user\...); null when it is not one.</summary>
		public static RegPath FromNtSyntax(string nt_path)
		{
			if (nt_path == null) {
				return null;
			}
			string path = nt_path.Trim('\\').ToLowerInvariant();
			string[] roots = { "registry\\machine", "registry\\user" };
			RegHive[] hives = { RegHive.HKEY_LOCAL_MACHINE, RegHive.HKEY_USERS };
			for (int i = 0; i < roots.Length; i++) {
				if (path == roots[i]) {
					return new RegPath(hives[i]);
				}
				if (path.StartsWith(roots[i] + "\\")) {
					return new RegPath(hives[i], path.Substring(roots[i].Length + 1));
				}
			}
			return null;
		}

		public bool Equals(RegPath other)
		{
			return other != null && other.Hive == Hive && other.KeyPath == KeyPath;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as RegPath);
		}

		public override int GetHashCode()
		{
			return Hive.GetHashCode() ^ KeyPath.GetHashCode();
		}

		public override string ToString()
		{
			return FullPath;
		}
	}
}
