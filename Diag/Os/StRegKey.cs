using System;
using System.Collections.Generic;
using System.Data;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// How a stored registry key row refers to another key.
	/// </summary>
	public enum RegLinkType
	{
		None = 0,
		Symlink = 1,
	}

	/// <summary>
	/// A registry key as stored in the report (RegistryKeyTbl). Rows are written by
	/// RegistryCollector under their native path; a key's uid is the first free uid from its
	/// path's hash. The 32-bit view of a key is reached through Wow64ParentUID/Wow64Name, and a
	/// symbolic link row points at its target through LinkUID.
	/// </summary>
	public class StRegKey
	{
		/// <summary>An integer column (SQLite gives Int64) as int; 0 for null.</summary>
		static int ToInt(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		public long UID { get; private set; }
		public RegHive Hive { get { return Path.Hive; } }
		/// <summary>The stored (native) path of the key.</summary>
		public RegPath Path { get; private set; }
		/// <summary>The key's own name, the last part of its path.</summary>
		public string Name { get { return Path.KeyName; } }
		/// <summary>The path the key was looked up by (the same as Path unless found through a link or the 32-bit view).</summary>
		public RegPath TraversedPath { get; private set; }
		public long ParentUID { get; private set; }
		public long Wow64ParentUID { get; private set; }
		public string Wow64Name { get; private set; }
		public long LinkUID { get; private set; }
		public RegLinkType LinkType { get; private set; }
		public string Symlink { get; private set; }
		public DateTime LastModifiedTime { get; private set; }
		public WinError Error { get; private set; }
		public bool AllValuesCollected { get; private set; }
		public bool AllSubkeysCollected { get; private set; }

		/// <summary>The key was there (it may still have failed to read: see Error).</summary>
		public bool Exists { get { return Error != WinError.ERROR_FILE_NOT_FOUND && Error != WinError.ERROR_PATH_NOT_FOUND; } }

		private Db _Db;

		#region Construction

		public StRegKey(RegPath path, DateTime modified, long parent_uid, long wow64_parent_uid, long link_uid, string wow64_name, string symlink,
			RegLinkType link_type, bool all_values_collected, bool all_subkeys_collected)
		{
			Path = TraversedPath = path;
			LastModifiedTime = modified;
			ParentUID = parent_uid;
			Wow64ParentUID = wow64_parent_uid;
			LinkUID = link_uid;
			Wow64Name = wow64_name;
			Symlink = symlink;
			LinkType = link_type;
			AllValuesCollected = all_values_collected;
			AllSubkeysCollected = all_subkeys_collected;
		}

		/// <summary>A key that could not be read; error says why.</summary>
		public StRegKey(RegPath path, long parent_uid, long wow64_parent_uid, string wow64_name, WinError error)
			: this(path, DateTime.MinValue, parent_uid, wow64_parent_uid, 0L, wow64_name, null, RegLinkType.None, false, false)
		{
			Error = error;
		}

		/// <summary>An open key as it is now.</summary>
		public StRegKey(RegKey key, long parent_uid, long wow64_parent_uid, string wow64_name)
			: this(key.Path, ModifiedTime(key), parent_uid, wow64_parent_uid, 0L, wow64_name, null, RegLinkType.None, false, false)
		{
		}

		static DateTime ModifiedTime(RegKey key)
		{
			try {
				return key.LastWriteTime;
			}
			catch (System.ComponentModel.Win32Exception) {
				return DateTime.MinValue;
			}
		}

		private StRegKey(Db db, DataRow row)
		{
			_Db = db;
			UID = SdConvert.ChangeType<long>(row[0], 0L);
			RegHive hive;
			StRegEnum.TryParse(row[1].ToString(), out hive);
			Path = TraversedPath = new RegPath(hive, row[2].ToString());
			ParentUID = SdConvert.ChangeType<long>(row[3], 0L);
			Wow64ParentUID = SdConvert.ChangeType<long>(row[4], 0L);
			Wow64Name = row[5] == DBNull.Value ? null : row[5].ToString();
			LinkUID = SdConvert.ChangeType<long>(row[6], 0L);
			LinkType = (RegLinkType)ToInt(row[7]);
			Symlink = row[8] == DBNull.Value ? null : row[8].ToString();
			LastModifiedTime = SdConvert.ChangeType<DateTime>(row[9], DateTime.MinValue);
			Error = (WinError)ToInt(row[10]);
			AllValuesCollected = SdConvert.ChangeType<bool>(row[11], false);
			AllSubkeysCollected = SdConvert.ChangeType<bool>(row[12], false);
		}

		static readonly Field[] _Columns = {
			RegistryKeyTbl.UID_LTH, RegistryKeyTbl.HiveName_LTH, RegistryKeyTbl.Path_LTH, RegistryKeyTbl.ParentUID_LTH,
			RegistryKeyTbl.Wow64ParentUID_LTH, RegistryKeyTbl.Wow64Name_LTH, RegistryKeyTbl.LinkUID_LTH, RegistryKeyTbl.LinkTypeI,
			RegistryKeyTbl.Symlink_LTH, RegistryKeyTbl.LastModified_LTH, RegistryKeyTbl.ErrorI, RegistryKeyTbl.AllValuesCollected_LTHD,
			RegistryKeyTbl.AllSubkeysCollected_LTHD,
		};

		#endregion

		#region Storage

		/// <summary>
		/// Inserts the row; its uid is the first uid from the path's hash that no row holds yet.
		/// </summary>
		public void Store(Db db)
		{
			long uid = Path.Hash;
			while (LookupPath(db, uid, out bool is_symlink) != null) {
				uid++;
			}
			using (Sql<RegistryKeyTbl> sql = new Sql<RegistryKeyTbl>(db)) {
				sql.AddField(RegistryKeyTbl.UID_LTH, uid);
				sql.AddField(RegistryKeyTbl.HiveName_LTH, StRegEnum.GetFullName(Path.Hive));
				sql.AddField(RegistryKeyTbl.Path_LTH, Path.KeyPath);
				sql.AddField(RegistryKeyTbl.Name_LTH, Path.KeyName);
				sql.AddField(RegistryKeyTbl.ParentUID_LTH, ParentUID);
				sql.AddField(RegistryKeyTbl.Wow64ParentUID_LTH, Wow64ParentUID);
				sql.AddField(RegistryKeyTbl.Wow64Name_LTH, Wow64Name);
				sql.AddField(RegistryKeyTbl.LinkUID_LTH, LinkUID);
				sql.AddField(RegistryKeyTbl.LinkTypeI, (int)LinkType);
				sql.AddField(RegistryKeyTbl.Symlink_LTH, Symlink);
				sql.AddField(RegistryKeyTbl.LastModified_LTH, LastModifiedTime);
				sql.AddField(RegistryKeyTbl.ErrorI, (int)Error);
				sql.AddField(RegistryKeyTbl.AllValuesCollected_LTHD, AllValuesCollected);
				sql.AddField(RegistryKeyTbl.AllSubkeysCollected_LTHD, AllSubkeysCollected);
				sql.Insert();
			}
			UID = uid;
			_Db = db;
		}

		/// <summary>The stored path of a uid; null when no row has it.</summary>
		public static RegPath LookupPath(Db db, long uid, out bool is_symlink)
		{
			using (Sql<RegistryKeyTbl> sql = new Sql<RegistryKeyTbl>(db)) {
				sql.AddFields(RegistryKeyTbl.HiveName_LTH, RegistryKeyTbl.Path_LTH, RegistryKeyTbl.LinkTypeI);
				sql.Where.And(RegistryKeyTbl.UID_LTH, SqlWhere.Operator.Equals, uid);
				DataTable rows = sql.ExecuteRows();
				if (rows.Rows.Count == 0) {
					is_symlink = false;
					return null;
				}
				DataRow row = rows.Rows[0];
				RegHive hive;
				StRegEnum.TryParse(row[0].ToString(), out hive);
				is_symlink = (RegLinkType)ToInt(row[2]) == RegLinkType.Symlink;
				return new RegPath(hive, row[1].ToString());
			}
		}

		static List<StRegKey> Select(Db db, SqlWhere where)
		{
			List<StRegKey> list = new List<StRegKey>();
			using (Sql<RegistryKeyTbl> sql = new Sql<RegistryKeyTbl>(db)) {
				sql.AddFields(_Columns);
				sql.Where.And(where);
				foreach (DataRow row in sql.ExecuteRows().Rows) {
					list.Add(new StRegKey(db, row));
				}
			}
			return list;
		}

		public static StRegKey Lookup(Db db, long uid)
		{
			List<StRegKey> list = Select(db, new SqlWhere().And(RegistryKeyTbl.UID_LTH, SqlWhere.Operator.Equals, uid));
			return list.Count == 0 ? null : list[0];
		}

		#endregion

		#region Lookup by path

		public static StRegKey LookupByPath(Db db, string key_path)
		{
			return LookupByPath(db, new RegPath(key_path), SystemView.Default);
		}

		public static StRegKey LookupByPath(Db db, string key_path, SystemView view)
		{
			return LookupByPath(db, new RegPath(key_path), view);
		}

		/// <summary>
		/// Finds a stored key by its logical path in a view, walking down from the hive root and
		/// following links: the native view uses the plain parent links, the 32-bit view the
		/// wow64 links. Both views (Merged) try the native view first. Null when it was not
		/// collected.
		/// </summary>
		public static StRegKey LookupByPath(Db db, RegPath path, SystemView view)
		{
			StRegKey key = null;
			if (view != SystemView.Wow64) {
				key = Walk(db, path, false);
			}
			if (key == null && (view & SystemView.Wow64) != 0) {
				key = Walk(db, path, true);
			}
			if (key != null) {
				key.TraversedPath = path;
			}
			return key;
		}

		static StRegKey Walk(Db db, RegPath path, bool wow64)
		{
			List<StRegKey> roots = Select(db, new SqlWhere()
				.And(RegistryKeyTbl.HiveName_LTH, SqlWhere.Operator.Equals, StRegEnum.GetFullName(path.Hive))
				.And(RegistryKeyTbl.Path_LTH, SqlWhere.Operator.Equals, ""));
			StRegKey key = roots.Count == 0 ? null : roots[0].Resolve();
			if (path.IsHiveRoot || key == null) {
				return key;
			}
			foreach (string name in path.KeyPath.Split('\\')) {
				key = key.Child(name, wow64);
				if (key == null) {
					return null;
				}
			}
			return key;
		}

		/// <summary>The end of this row's link chain (this row when it is no link).</summary>
		StRegKey Resolve()
		{
			StRegKey key = this;
			for (int hops = 0; key != null && key.IsValidLink() && hops < 64; hops++) {
				key = Lookup(_Db, key.LinkUID);
			}
			return key;
		}

		StRegKey Child(string name, bool wow64)
		{
			foreach (StRegKey child in Children(wow64)) {
				string child_name = wow64 && child.Wow64Name != null ? child.Wow64Name : child.Path.KeyName;
				if (child_name == name) {
					return child.Resolve();
				}
			}
			return null;
		}

		List<StRegKey> Children(bool wow64)
		{
			return Select(_Db, new SqlWhere().And(wow64 ? RegistryKeyTbl.Wow64ParentUID_LTH : RegistryKeyTbl.ParentUID_LTH, SqlWhere.Operator.Equals, UID));
		}

		#endregion

		/// <summary>A link row whose target was stored.</summary>
		public bool IsValidLink()
		{
			return LinkType == RegLinkType.Symlink && LinkUID != 0L;
		}

		public static bool IsPresent(StRegKey key)
		{
			return key != null && key.Exists;
		}

		/// <summary>The collected subkeys in a view (links resolved).</summary>
		public ICollection<StRegKey> GetSubkeys(SystemView view)
		{
			List<StRegKey> list = new List<StRegKey>();
			foreach (StRegKey child in Children(view == SystemView.Wow64)) {
				StRegKey key = child.Resolve();
				if (key != null) {
					list.Add(key);
				}
			}
			return list;
		}

		/// <summary>The collected values of the key.</summary>
		public ICollection<StRegValue> GetValues()
		{
			return StRegValue.LookupAllByKey(_Db, UID);
		}

		/// <summary>The collected value of this name; null when it was not collected.</summary>
		public StRegValue GetValue(string name)
		{
			return StRegValue.LookupByKey(_Db, UID, name);
		}

		public override string ToString()
		{
			return TraversedPath.FullPath;
		}
	}
}
