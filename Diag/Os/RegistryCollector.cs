/*
 * Records registry keys and values as rows in a database, giving every key a UID and linking it to
 * its parent, to the parent in the opposite 32/64-bit view and, for symbolic links, to the link
 * target. The public Collect methods check the view, then call the private CollectKey, which looks
 * a key up in a cache and then in the database and, when the key is not there yet, first collects
 * its parent, works out its redirected counterpart, detects links and stores a key row. Values are
 * stored under the UID of the resolved key. Open and read failures are stored as error rows
 * instead of being thrown. Two caches and the current-user name persist across calls, so one
 * instance can be reused for many collections against the same database.
 */
using System;
using static System.ExtensionMethods;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Each public method returns UIDs of stored rows; 0 stands for "nothing stored", for example
	/// after a Merged view has been split into two collections.
	/// </summary>
	public class RegistryCollector
	{
		/// <summary>
		/// Chooses which steps advance ProgressController: Keys shows each key path, Values shows
		/// each "key\value" path, All shows both, and ControllerOnly advances once per key with no
		/// text. Both constructors start it at None.
		/// </summary>
		public RegistryCollector.ProgressType DisplayProgress { private get; set; }

		/// <summary>
		/// May stay null; every progress step checks for null first, so progress reporting is
		/// optional.
		/// </summary>
		public Alvovio.Help.ProgressController ProgressController { private get; set; }

		/// <summary>
		/// May be null, in which case CheckForCancel does nothing.
		/// </summary>
		public ScriptBackgroundWorker BackgroundWorker { private get; set; }

		/// <summary>
		/// Lowercased name of the HKEY_USERS subkey that matches HKEY_CURRENT_USER. It is set only
		/// after a match is found, so a failed search is repeated on the next call.
		/// </summary>
		private string _current_user_key;

		/// <summary>
		/// Number of LookupKeyUid calls that found a UID, whether from the cache or from the
		/// database; ShowStats reports it against db_count.
		/// </summary>
		private long db_hits;

		/// <summary>
		/// The part of db_hits that came from cache_collected_key_uids without querying the
		/// database.
		/// </summary>
		private long db_cache_hits;

		/// <summary>
		/// Every LookupKeyUid call, found or not.
		/// </summary>
		private long db_count;

		private long count_ResolveFromDatabase;

		/// <summary>
		/// Database lookups made by ResolveFromDatabase: one for the first row and one more for
		/// each link followed.
		/// </summary>
		private long count_ResolveFromDatabase_get;

		private long count_ResolveFromDatabase_cache_hit;

		/// <summary>
		/// Mutable holder used as the value type of both caches.
		/// </summary>
		private class Pair<T1, T2>
		{
			public Pair(T1 first, T2 second)
			{
				this.first = first;
				this.second = second;
			}

			public T1 first;

			public T2 second;
		}

		/// <summary>
		/// Read once per instance. When false, every view is treated as CurrentView and a key's
		/// WOW64 parent UID is simply its normal parent UID.
		/// </summary>
		private bool _is_64bit_os = App.Current.Architecture == SdOs.OsArchitecture._64;

		/// <summary>
		/// Maps the UID of a symlink row to the final path and UID its link chain reaches, so
		/// ResolveFromDatabase walks each chain once.
		/// </summary>
		private CacheTable<long, RegistryCollector.Pair<RegPath, long>> cache_resolved_symlinks = new CacheTable<long, RegistryCollector.Pair<RegPath, long>>(64);

		/// <summary>
		/// Maps a path to its key UID and symlink flag. CollectKeyInfo writes plain keys here with
		/// the flag false; symlink rows are added only when LookupKeyUid later finds them in the
		/// database.
		/// </summary>
		private CacheTable<RegPath, RegistryCollector.Pair<long, bool>> cache_collected_key_uids = new CacheTable<RegPath, RegistryCollector.Pair<long, bool>>(64);

		#region Construction

		/// <summary>
		/// db is required; bw may be null, which turns off cancellation checks.
		/// </summary>
		public RegistryCollector(Db db, Alvovio.Diag.Framework.ScriptBackgroundWorker bw)
		{
			// Static counter shared by all instances, shown by __count.ShowStats.
			__count.ctor++;
			this.DisplayProgress = RegistryCollector.ProgressType.None;
			if (db == null) {
				throw new ArgumentNullException("db");
			}
			this.Db = db;
			this.BackgroundWorker = bw;
		}

		/// <summary>
		/// Takes the database and the worker from cmd; both cmd and cmd.Db must be non-null.
		/// </summary>
		public RegistryCollector(ScriptCmd cmd)
		{
			__count.ctor++;
			this.DisplayProgress = RegistryCollector.ProgressType.None;
			if (cmd == null) {
				throw new ArgumentNullException("cmd");
			}
			if (cmd.Db == null) {
				throw new ArgumentNullException("cmd.Db");
			}
			this.Db = cmd.Db;
			this.BackgroundWorker = cmd.BackgroundWorker;
		}

		#endregion

		/// <summary>
		/// Called inside every enumeration loop, so a long walk can be stopped between items.
		/// </summary>
		private void CheckForCancel()
		{
			if (this.BackgroundWorker != null)
			{
				this.BackgroundWorker.CheckForCancel();
			}
		}

		#region Registry Collection

		/// <summary>
		/// Returns the UID of the row stored for key_path itself, which is a symlink row when the
		/// key is a link. Permissions and values go to the resolved target instead: if key_path
		/// links to X, the returned UID is the link's row and the values are stored under X's UID.
		/// </summary>
		public long CollectKey(string key_path, SystemView view, ScRegKey.CollectType collectType, bool collect_Permission = false)
		{
			__count.collectkey_p_v++;
			// Merged is accepted here; the private CollectKey then collects both views and returns
			// 0.
			this.ValidateView(ref view, true);
			RegPath key = new RegPath(key_path);
			RegPath regPath;
			long result = this.CollectKey(key, view, out regPath, out long num);
			// A zero result means both views were collected or the path was null, so there is no
			// single key to attach values or permissions to.
			if (result == 0L)
			{
				return result;
			}
			if (collect_Permission)
			{
				// regPath is already the native, resolved path, so it is read in CurrentView
				// whatever view the caller gave.
				RegKeySecurityDescriptor.Collect(this.Db, num, regPath.FullPath, SystemView.CurrentView);
			}
			if (collectType == ScRegKey.CollectType.KeyValues || collectType == ScRegKey.CollectType.SubKeys)
			{
				this.CollectValues(regPath, num, SystemView.CurrentView, null);
			}
			// Each subkey goes back through this method with the same collectType, so SubKeys
			// walks the whole tree. The subkeys-complete flag is set only if this key could be
			// opened and enumerated.
			if (collectType == ScRegKey.CollectType.SubKeys && this.CollectSubkeys(regPath.FullPath, view, collectType, collect_Permission))
			{
				this.SetKeySubkeysComplete(num);
			}
			return result;
		}

		/// <summary>
		/// Returns true once the key has been opened and every subkey has been collected. It
		/// returns false when the key cannot be opened, or when a Win32Exception is thrown by the
		/// open or anywhere in the loop, including the nested collection.
		/// </summary>
		public bool CollectSubkeys(string key_path, SystemView view, ScRegKey.CollectType collect_type, bool collect_permissions = false)
		{
			RegPath key = new RegPath(key_path);
			__count.collectsubkeys++;
			// Merged is rejected here on a 64-bit OS, because the subkeys are enumerated from a
			// single view.
			this.ValidateView(ref view, false);
			RegKey regKey = null;
			try {
				regKey = RegKey.Open(key, view);
				if (regKey != null)
				{
					foreach (string subkeyName in regKey.SubkeyNames)
					{
						this.CheckForCancel();
						RegPath key2 = new RegPath(key, subkeyName);
						this.CollectKey(key2.FullPath, view, collect_type, collect_permissions);
					}
					regKey.Close();
					return true;
				}
			}
			catch (Win32Exception) {}
			finally
			{
				if (regKey != null)
				{
					regKey.Close();
				}
			}
			return false;
		}

		/// <summary>
		/// Collects the key, then its whole subtree. The walk starts from the path as given but
		/// attaches rows to the resolved key UID.
		/// </summary>
		public long CollectFullKeyContents(string key_path, SystemView view, bool collect_values = false)
		{
			__count.collectfullkeycontents_p_v_b++;
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			RegPath regPath;
			long key_uid;
			long result = this.CollectKey(key, view, out regPath, out key_uid);
			this.CollectFullKeyContents(key, key_uid, view, collect_values, null, null);
			return result;
		}

		/// <summary>
		/// Same walk, but it also returns every nonzero key UID in the subtree and every value or
		/// error row UID.
		/// </summary>
		public long CollectFullKeyContents(string key_path, SystemView view, bool collect_values, out List<long> key_uids, out List<long> value_uids)
		{
			__count.collectfullkeycontents_p_v_b++;
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			RegPath regPath;
			long key_uid;
			long result = this.CollectKey(key, view, out regPath, out key_uid);
			key_uids = new List<long>();
			value_uids = new List<long>();
			this.CollectFullKeyContents(key, key_uid, view, collect_values, key_uids, value_uids);
			return result;
		}

		/// <summary>
		/// Values are read from the resolved path in CurrentView and stored under the resolved key
		/// UID.
		/// </summary>
		public long CollectKeyValues(string key_path, SystemView view)
		{
			__count.collectkeyvalues++;
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			RegPath regPath;
			long num;
			long result = this.CollectKey(key, view, out regPath, out num);
			this.CollectValues(regPath, num, SystemView.CurrentView, null);
			return result;
		}

		public long CollectKeyValues(string key_path, SystemView view, out List<long> value_uids)
		{
			__count.collectkeyvalues++;
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			RegPath regPath;
			long num;
			long result = this.CollectKey(key, view, out regPath, out num);
			value_uids = new List<long>();
			this.CollectValues(regPath, num, SystemView.CurrentView, value_uids);
			return result;
		}

		/// <summary>
		/// For each direct subkey of key_path, collects that subkey and records one value named
		/// value_name. A missing value becomes an ERROR_FILE_NOT_FOUND row, and a subkey that
		/// cannot be opened becomes ERROR_PATH_NOT_FOUND. Returns the parent's resolved UID, not a
		/// value UID.
		/// </summary>
		public long CollectValueForSubkeys(string key_path, string value_name, SystemView view, out List<long> value_uids)
		{
			__count.collectvalue++;
			if (value_name == null)
			{
				throw new ArgumentNullException("value_name");
			}
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			// The name is lowercased before it is read and before it is stored, so rows always
			// carry the lowercase form.
			value_name = value_name.ToLowerInvariant();
			value_uids = new List<long>();
			RegPath regPath;
			long key_uid;
			this.CollectKey(key, view, out regPath, out key_uid);
			RegKey regKey = null;
			try {
				regKey = RegKey.Open(regPath, SystemView.CurrentView);
				if (regKey != null)
				{
					foreach (string subkeyName in regKey.SubkeyNames)
					{
						this.CheckForCancel();
						RegPath key2 = new RegPath(key, subkeyName);
						// key2 is overwritten with the resolved path, so the value is read from
						// the link target when the subkey is a symlink.
						this.CollectKey(key2, view, out key2, out long num);
						if (this.DisplayProgress == RegistryCollector.ProgressType.Values || this.DisplayProgress == RegistryCollector.ProgressType.All)
						{
							string output_text = RegPath.Combine(key2.FullPath, value_name);
							if (this.ProgressController != null)
							{
								this.ProgressController.Increment(output_text, false);
							}
						}
						RegKey regKey2 = null;
						try {
							using (regKey2 = RegKey.Open(key2, SystemView.CurrentView))
							{
								RegValue value = (regKey2 != null) ? regKey2.GetValue(value_name) : null;
								if (value != null)
								{
									long item = this.CollectValueInfo(num, value);
									value_uids.Add(item);
								}
								else
								{
									// A null handle is stored as a missing path rather than as a
									// missing value.
									long item2 = this.CollectValueError(num, value_name, (regKey2 != null) ? WinError.ERROR_FILE_NOT_FOUND : WinError.ERROR_PATH_NOT_FOUND);
									value_uids.Add(item2);
								}
							}
						}
						catch (Win32Exception ex) {
							long item3 = this.CollectValueError(num, value_name, (WinError)ex.NativeErrorCode);
							value_uids.Add(item3);
						}
						finally
						{
							if (regKey2 != null)
							{
								regKey2.Close();
							}
						}
					}
				}
				else
				{
					// The parent key itself could not be opened, so a single error row is stored
					// under its UID.
					long item4 = this.CollectValueError(key_uid, value_name, WinError.ERROR_PATH_NOT_FOUND);
					value_uids.Add(item4);
				}
			}
			catch (Win32Exception ex2) {
				long item5 = this.CollectValueError(key_uid, value_name, (WinError)ex2.NativeErrorCode);
				value_uids.Add(item5);
			}
			finally
			{
				if (regKey != null)
				{
					regKey.Close();
				}
			}
			return key_uid;
		}

		/// <summary>
		/// Returns the UID of the value row, or of an error row when the key or value is absent or
		/// unreadable. The value is read from the resolved key in CurrentView.
		/// </summary>
		public long CollectValue(string key_path, string value_name, SystemView view)
		{
			__count.collectvalue++;
			if (value_name == null)
			{
				throw new ArgumentNullException("value_name");
			}
			this.ValidateView(ref view, false);
			RegPath key = new RegPath(key_path);
			value_name = value_name.ToLowerInvariant();
			RegPath regPath;
			long key_uid;
			this.CollectKey(key, view, out regPath, out key_uid);
			RegKey regKey = null;
			try {
				regKey = RegKey.Open(regPath, SystemView.CurrentView);
				if (regKey != null)
				{
					if (this.DisplayProgress == RegistryCollector.ProgressType.Values || this.DisplayProgress == RegistryCollector.ProgressType.All)
					{
						string output_text = RegPath.Combine(regPath.FullPath, value_name);
						if (this.ProgressController != null)
						{
							this.ProgressController.Increment(output_text, false);
						}
					}
					RegValue value = regKey.GetValue(value_name);
					if (value != null)
					{
						return this.CollectValueInfo(key_uid, value);
					}
					return this.CollectValueError(key_uid, value_name, WinError.ERROR_FILE_NOT_FOUND);
				}
				return this.CollectValueError(key_uid, value_name, WinError.ERROR_PATH_NOT_FOUND);
			}
			catch (Win32Exception ex) {
				return this.CollectValueError(key_uid, value_name, (WinError)ex.NativeErrorCode);
			}
			finally
			{
				if (regKey != null)
				{
					regKey.Close();
				}
			}
		}

		/// <summary>
		/// Merged is split into two permission collections, and the opposite view's UID is
		/// returned. A non-Merged view is passed straight through.
		/// </summary>
		public long CollectKeyPermissions(string key_path, SystemView view, ScRegKey.CollectType collectType)
		{
			long result;
			if (view == SystemView.Merged)
			{
				this.CollectKey(key_path, SystemView.CurrentView, collectType, true);
				result = this.CollectKey(key_path, SystemView.OppositeView, collectType, true);
			}
			else
			{
				result = this.CollectKey(key_path, view, collectType, true);
			}
			return result;
		}

		/// <summary>
		/// On a 64-bit OS the view may use only bits inside Merged, and Merged itself needs
		/// allow_both. On a 32-bit OS every view, including Merged, is silently replaced with
		/// CurrentView.
		/// </summary>
		private void ValidateView(ref SystemView view, bool allow_both = false)
		{
			if (this._is_64bit_os) {
				if (view != (view & SystemView.Merged))
				{
					throw new ArgumentOutOfRangeException("view", "An invalid view was specified.");
				}
				if (view == SystemView.Merged && !allow_both)
				{
					throw new ArgumentOutOfRangeException("view", "Cannot specify both views for this function.");
				}
			} else {
				view = SystemView.CurrentView;
			}
		}

		/// <summary>
		/// Depth-first walk that returns the number of keys visited, counting this one. For
		/// example, a key with two subkeys that have no children returns 1 + 1 + 1 = 3.
		/// </summary>
		private int CollectFullKeyContents(RegPath key, long key_uid, SystemView view, bool collect_values, List<long> key_uids, List<long> value_uids)
		{
			__count.collectfullkeycontents_a_u_v_b++;
			// Zero UIDs are never added to the caller's lists.
			if (key_uids != null && key_uid != 0L) {
				key_uids.Add(key_uid);
			}
			int num = 1;
			RegKey regKey = null;
			try {
				WinError errorCode;
				if (RegKey.TryOpen(key, view, out regKey, out errorCode)) {
					if (regKey != null)
					{
						if (collect_values)
						{
							foreach (string valueName in regKey.ValueNames)
							{
								this.CheckForCancel();
								try {
									RegValue value = regKey.GetValue(valueName);
									if (value != null)
									{
										long item = this.CollectValueInfo(key_uid, value);
										if (value_uids != null && item != 0L)
										{
											value_uids.Add(item);
										}
									}
								}
								catch (Win32Exception ex) {
									long item2 = this.CollectValueError(key_uid, valueName, (WinError)ex.NativeErrorCode);
									if (value_uids != null && item2 != 0L)
									{
										value_uids.Add(item2);
									}
								}
							}
						}
						// The subkey names are copied and the handle closed before recursing, so a
						// deep tree does not hold one open handle per level.
						ICollection<string> subkeyNames = regKey.SubkeyNames;
						regKey.Close();
						foreach (string subkeyName in subkeyNames)
						{
							this.CheckForCancel();
							RegPath key2 = new RegPath(key, subkeyName);
							// Each child is collected first to get its resolved UID, then walked
							// under its unresolved path in the same view.
							this.CollectKey(key2, view, out RegPath resolvedKey, out long num2);
							num += this.CollectFullKeyContents(key2, num2, view, collect_values, key_uids, value_uids);
						}
					}
					// The complete flags are set whenever TryOpen reports success, even when no
					// handle came back.
					this.SetKeySubkeysComplete(key_uid);
					if (collect_values)
					{
						this.SetKeyValuesComplete(key_uid);
					}
				} else {
					// An empty value name marks a failure to open the key itself rather than a
					// particular value.
					long item3 = this.CollectValueError(key_uid, "", errorCode);
					if (value_uids != null && item3 != 0L)
					{
						value_uids.Add(item3);
					}
				}
			}
			catch (Win32Exception ex) {
				long item5 = this.CollectValueError(key_uid, "", (WinError)ex.NativeErrorCode);
				if (value_uids != null && item5 != 0L)
				{
					value_uids.Add(item5);
				}
			}
			finally {
				if (regKey != null)
				{
					regKey.Close();
				}
			}
			return num;
		}

		/// <summary>
		/// Returns the number of values read and stored; error rows are not counted. If the key
		/// cannot be opened, an error row is stored, 0 is returned and the values-complete flag is
		/// left unset.
		/// </summary>
		private int CollectValues(RegPath key, long key_uid, SystemView view, List<long> value_uids)
		{
			__count.collectvalues++;
			int num = 0;
			RegKey regKey = null;
			ICollection<string> valueNames = null;
			try {
				regKey = RegKey.Open(key, view);
				if (regKey != null)
				{
					valueNames = regKey.ValueNames;
				}
			}
			catch (Win32Exception ex) {
				// The UID of this error row is not added to value_uids.
				this.CollectValueError(key_uid, "", (WinError)ex.NativeErrorCode);
				return 0;
			}
			try {
				if (valueNames != null)
				{
					foreach (string valueName in valueNames)
					{
						this.CheckForCancel();
						try {
							if (this.DisplayProgress == RegistryCollector.ProgressType.Values || this.DisplayProgress == RegistryCollector.ProgressType.All)
							{
								string output_text = RegPath.Combine(key.FullPath, valueName);
								if (this.ProgressController != null)
								{
									this.ProgressController.Increment(output_text, false);
								}
							}
							RegValue value = regKey.GetValue(valueName);
							if (value != null)
							{
								long item = this.CollectValueInfo(key_uid, value);
								if (value_uids != null && item != 0L)
								{
									value_uids.Add(item);
								}
								num++;
							}
						}
						catch (Win32Exception ex) {
							long item2 = this.CollectValueError(key_uid, valueName, (WinError)ex.NativeErrorCode);
							if (value_uids != null && item2 != 0L)
							{
								value_uids.Add(item2);
							}
						}
					}
				}
			}
			finally {
				if (regKey != null)
				{
					regKey.Close();
				}
			}
			// Reached even when the open returned null, which leaves valueNames null and records
			// an empty but complete key.
			this.SetKeyValuesComplete(key_uid);
			return num;
		}

		/// <summary>
		/// Returns the UID of the row for key itself, which is the symlink row when key is a link.
		/// resolved_key and resolved_uid describe where the key finally points. Null input gives 0
		/// and nulls.
		/// </summary>
		private long CollectKey(RegPath key, SystemView view, out RegPath resolved_key, out long resolved_uid)
		{
			__count.collectkey_a_v_a_u++;
			if (key == null) {
				resolved_key = null;
				resolved_uid = 0L;
				return 0L;
			}
			if (this._is_64bit_os) {
				// Merged collects both views separately and reports nothing resolved; callers
				// treat the 0 as having no single key.
				if (view == SystemView.Merged) {
					this.CollectKey(key, SystemView.CurrentView, out _, out _);
					this.CollectKey(key, SystemView.OppositeView, out _, out _);
					resolved_key = null;
					resolved_uid = 0L;
					return 0L;
				}
				// The opposite view is handled by mapping the key to its native path, for example
				// HKLM\software\x to HKLM\software\wow6432node\x, and collecting that in
				// CurrentView. If the mapping throws, the logical path is collected instead.
				if (view == SystemView.OppositeView) {
					try {
						RegPath nativePath = this.GetNativePath(key);
						return this.CollectKey(nativePath, SystemView.CurrentView, out resolved_key, out resolved_uid);
					}
					catch (Win32Exception) {
						return this.CollectKey(key, SystemView.CurrentView, out resolved_key, out resolved_uid);
					}
				}
			}
			// Progress advances before the cache lookup, so keys that were already stored still
			// count.
			if (this.DisplayProgress == RegistryCollector.ProgressType.Keys || this.DisplayProgress == RegistryCollector.ProgressType.All) {
				if (this.ProgressController != null) {
					this.ProgressController.Increment(key.FullPath, false);
				}
			}
			else if (this.DisplayProgress == RegistryCollector.ProgressType.ControllerOnly && this.ProgressController != null) {
				this.ProgressController.Increment();
			}
			// Hive roots skip the database lookup; CollectHive stores them or their links again.
			if (key.IsHiveRoot) {
				return this.CollectHive(key.Hive, out resolved_key, out resolved_uid);
			}
			// A stored symlink is followed through the database chain. If the chain yields 0, the
			// key itself stands as its own resolution.
			long num = this.LookupKeyUid(key, out var is_symlink);
			if (num != 0L) {
				if (is_symlink) {
					resolved_uid = this.ResolveFromDatabase(num, out resolved_key);
					if (resolved_uid == 0L) {
						resolved_uid = num;
						resolved_key = key;
					}
				} else {
					resolved_uid = num;
					resolved_key = key;
				}
				return num;
			}
			// The parent is collected first, recursing up to the hive root. The key is then
			// rebased onto the parent's resolved path, so a key under a linked parent is addressed
			// through the target, for example HKCU\software as HKEY_USERS\<user key>\software.
			this.CollectKey(key.Parent, SystemView.CurrentView, out var resolved_parent_key, out var resolved_parent_uid);
			key = key.Rebase(resolved_parent_key);
			RegPath wow64_parent_key = null;
			long wow64_parent_uid = 0L;
			string wow64_name = null;
			// Three cases set the opposite-view parent. A path inside a wow6432node branch that
			// maps back to a logical key uses the opposite-view parent of that logical key and
			// keeps its name in wow64_name. A key that differs between the views gets 0. Any other
			// key uses its own parent collected in the opposite view. Any Win32Exception also
			// gives 0.
			if (this._is_64bit_os) {
				try {
					if (this.GetLogicalPathIfRedirect(key, out wow64_parent_key)) {
						this.CollectKey(wow64_parent_key.Parent, SystemView.OppositeView, out _, out wow64_parent_uid);
						wow64_name = wow64_parent_key.KeyName;
					} else if (this.IsSubjectToWow64Redirect(key)) {
						wow64_parent_uid = 0L;
					} else {
						this.CollectKey(key.Parent, SystemView.OppositeView, out _, out wow64_parent_uid);
					}
				}
				catch (Win32Exception) {
					wow64_parent_uid = 0L;
				}
			} else {
				wow64_parent_uid = resolved_parent_uid;
			}
			try {
				// A link whose target cannot be parsed is stored with no target (link UID 0). A
				// link that points at the key itself or at a descendant is not followed, which
				// prevents endless recursion, and is stored as an ordinary key below.
				if (RegKey.TryGetSymlinkTarget(key, out string target)) {
					RegPath regPath = RegPath.FromNtSyntax(target);
					if (regPath == null || !key.EqualsOrIsAncestorOf(regPath)) {
						if (regPath != null) {
							// When the target is the key's own logical WOW64 counterpart, the
							// WOW64 parent becomes 0 if it equals the normal parent and the normal
							// parent otherwise.
							if (wow64_parent_key != null && regPath.Equals(wow64_parent_key)) {
								if (resolved_parent_uid == wow64_parent_uid) {
									wow64_parent_uid = 0L;
								} else {
									wow64_parent_uid = resolved_parent_uid;
								}
							}
							// The target is collected first so that its UID is known when the link
							// row is stored. The outputs describe the target, while the link row's
							// UID is returned.
							long link_uid = this.CollectKey(regPath, SystemView.CurrentView, out resolved_key, out resolved_uid);
							return this.CollectSymlinkInfo(key, wow64_name, resolved_parent_uid, wow64_parent_uid, link_uid, target);
						}
						resolved_key = key;
						resolved_uid = this.CollectSymlinkInfo(key, wow64_name, resolved_parent_uid, wow64_parent_uid, 0L, target);
						return resolved_uid;
					}
				}
			}
			catch (Win32Exception) {}
			// An ordinary key resolves to itself, and its row UID is both returned and output.
			resolved_key = key;
			resolved_uid = this.CollectKeyInfo(key, wow64_name, resolved_parent_uid, wow64_parent_uid);
			return resolved_uid;
		}

		/// <summary>
		/// Replaces a leading old_base only when it matches a whole path component. With old_base
		/// "software", "software\x" becomes "software\wow6432node\x", while "softwarex" does not
		/// match because a backslash must follow. result is left untouched when there is no match.
		/// </summary>
		private bool RebaseKeyIfMatch(string old_base, string new_base, RegPath key, ref RegPath result)
		{
			__count.rebasekeyifmatch++;
			if (key.KeyPath == old_base || key.KeyPath.StartsWith(old_base + "\\")) {
				result = new RegPath(key.Hive, new_base + key.KeyPath.Substring(old_base.Length));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Computes where a logical key lives in the 32-bit view using fixed rules per hive. Every
		/// HKCR key, including the root, gains a leading wow6432node. HKCU is redirected only under
		/// software\classes and HKLM only under software. Other hives, and the bare HKEY_USERS
		/// root, return false with native_key null.
		/// </summary>
		private bool RedirectKey(RegPath logical_key, out RegPath native_key)
		{
			__count.redirectkey++;
			native_key = null;
			switch (logical_key.Hive) {
			case RegHive.HKEY_CLASSES_ROOT:
			{
				string keyPath = "wow6432node";
				if (logical_key.KeyPath.Length > 0) {
					keyPath = keyPath + "\\" + logical_key.KeyPath;
				}
				native_key = new RegPath(RegHive.HKEY_CLASSES_ROOT, keyPath);
				return true;
			}
			case RegHive.HKEY_CURRENT_USER:
				return this.RebaseKeyIfMatch("software\\classes", "software\\classes\\wow6432node", logical_key, ref native_key);
			case RegHive.HKEY_LOCAL_MACHINE:
				return this.RebaseKeyIfMatch("software", "software\\wow6432node", logical_key, ref native_key);
			case RegHive.HKEY_USERS:
				if (logical_key.KeyPath.Length > 0) {
					// right is the first component below HKEY_USERS. The concatenations below
					// treat the remainder as starting with its separator, so "u_classes\clsid"
					// becomes "u_classes\wow6432node\clsid".
					string right = logical_key.KeyPath.BisectAt('\\', out string remainder);
					if (remainder == null) {
						remainder = "";
					}
					if (right.EndsWith("_classes")) {
						native_key = new RegPath(RegHive.HKEY_USERS, right + "\\wow6432node" + remainder);
						return true;
					}
					// Other HKEY_USERS keys are redirected only under that user's
					// software\classes, and the user component is put back in front of the new
					// base.
					return this.RebaseKeyIfMatch("\\software\\classes", right + "\\software\\classes\\wow6432node", new RegPath(RegHive.HKEY_USERS, remainder), ref native_key);
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Maps a logical key to its native location in the opposite view. Null maps to null, and a
		/// hive root or a key with no redirect rule maps to itself.
		/// </summary>
		private RegPath GetNativePath(RegPath logical_key)
		{
			__count.getnativepath++;
			if (logical_key == null) {
				return null;
			}
			if (logical_key.IsHiveRoot) {
				return logical_key;
			}
			if (this.RedirectKey(logical_key, out var native_key))
			{
				// The rule's answer is checked against the live registry. Expected keeps the
				// logical path; DifferentAncestors maps the parent recursively and rebases the key
				// onto it; any other result uses the rule's path.
				switch (RegKey.CompareKeys(logical_key, SystemView.CurrentView, logical_key, SystemView.OppositeView)) {
				case RegKey.KeyCompareResult.Expected:
					return logical_key;
				case RegKey.KeyCompareResult.DifferentAncestors:
					native_key = this.GetNativePath(logical_key.Parent);
					if (native_key == null) {
						return null;
					}
					return logical_key.Rebase(native_key);
				}
				return native_key;
			}
			return logical_key;
		}

		/// <summary>
		/// HKCR, HKLM and HKEY_USERS are stored as plain key rows with no parents. HKCU becomes a
		/// symlink to the user's subkey of HKEY_USERS when that can be found, and a plain row
		/// otherwise. HKEY_CURRENT_CONFIG becomes a symlink to the current hardware profile. Any
		/// other hive throws.
		/// </summary>
		private long CollectHive(RegHive hive, out RegPath resolved_key, out long resolved_uid)
		{
			__count.collecthive++;
			switch (hive) {
			case RegHive.HKEY_CLASSES_ROOT:
			case RegHive.HKEY_LOCAL_MACHINE:
			case RegHive.HKEY_USERS:
				break;
			case RegHive.HKEY_CURRENT_USER:
			{
				string currentUserKey = this.GetCurrentUserKey();
				if (currentUserKey != null) {
					return this.CollectHiveSymlink(hive, "\\registry\\user\\" + currentUserKey, out resolved_key, out resolved_uid);
				}
				resolved_key = new RegPath(hive);
				resolved_uid = this.CollectKeyInfo(resolved_key, null, 0L, 0L);
				return resolved_uid;
			}
			case RegHive.HKEY_CURRENT_CONFIG:
				return this.CollectHiveSymlink(hive, "\\registry\\machine\\system\\currentcontrolset\\hardware profiles\\current", out resolved_key, out resolved_uid);
			default:
				throw new ArgumentException("Invalid hive");
			}
			resolved_key = new RegPath(hive);
			resolved_uid = this.CollectKeyInfo(resolved_key, null, 0L, 0L);
			return resolved_uid;
		}

		/// <summary>
		/// The target is collected first, which also collects all its ancestors. The hive root is
		/// then stored as a symlink row pointing at the target's UID. The outputs describe the
		/// target, while the link row's UID is returned. A target that FromNtSyntax cannot parse
		/// throws.
		/// </summary>
		private long CollectHiveSymlink(RegHive hive, string target, out RegPath resolved_key, out long resolved_uid)
		{
			__count.collecthivesymlink++;
			RegPath regPath = RegPath.FromNtSyntax(target);
			if (regPath == null) {
				throw new ArgumentException(target + " is not a valid symlink", "target");
			}
			this.CollectKey(regPath, SystemView.CurrentView, out resolved_key, out resolved_uid);
			return this.CollectSymlinkInfo(new RegPath(hive), null, 0L, 0L, resolved_uid, target);
		}

		/// <summary>
		/// Opens each HKEY_USERS subkey and compares it with the HKCU handle; the first identical
		/// one wins and is cached in lowercase. Returns null, without caching, when nothing matches
		/// or a Win32Exception is thrown.
		/// </summary>
		private string GetCurrentUserKey()
		{
			__count.getcurrentuserkey++;
			if (this._current_user_key != null) {
				return this._current_user_key;
			}
			RegKey regKey = null;
			RegKey regKey2 = null;
			RegKey regKey3 = null;
			string result = null;
			try {
				regKey2 = RegKey.Open(RegHive.HKEY_USERS, SystemView.CurrentView);
				regKey3 = RegKey.Open(RegHive.HKEY_CURRENT_USER, SystemView.CurrentView);
				foreach (string subkeyName in regKey2.SubkeyNames)
				{
					this.CheckForCancel();
					regKey = regKey2.OpenSubkey(subkeyName);
					if (regKey != null) {
						if (regKey.IsIdenticalTo(regKey3))
						{
							result = subkeyName;
						}
						regKey.Close();
					}
					if (result != null) {
						break;
					}
				}
				if (result == null) {
					return null;
				}
				this._current_user_key = result.ToLowerInvariant();
				return this._current_user_key;
			}
			catch (Win32Exception) {
				return null;
			}
			finally {
				if (regKey != null) {
					regKey.Close();
				}
			}
		}

		/// <summary>
		/// Reverse of RedirectKey: drops the first "\wow6432node" component and confirms the result
		/// in the live registry. Returns false with a null wow64_key when there is no such
		/// component or the check fails.
		/// </summary>
		private bool GetLogicalPathIfRedirect(RegPath resolved_key, out RegPath wow64_key)
		{
			__count.getlogicalpathifredirect++;
			if (resolved_key == null) {
				wow64_key = null;
				return false;
			}
			// Appending a backslash lets a trailing wow6432node match. For
			// "software\wow6432node\x" the index is 8, and skipping the 12 characters of
			// "\wow6432node" gives "software" + "\x" = "software\x".
			int num = (resolved_key.KeyPath + "\\").IndexOf("\\wow6432node\\");
			if (num != -1)
			{
				wow64_key = new RegPath(resolved_key.Hive, resolved_key.KeyPath.Substring(0, num) + resolved_key.KeyPath.Substring(num + 12));
				RegKey.KeyCompareResult keyCompareResult = RegKey.CompareKeys(resolved_key, SystemView.CurrentView, wow64_key, SystemView.OppositeView);
				if (keyCompareResult == RegKey.KeyCompareResult.Expected)
				{
					return true;
				}
				// The mismatch may come from an ancestor, so the parent is retried and this key is
				// rebased onto the logical path found for it.
				if (keyCompareResult == RegKey.KeyCompareResult.DifferentAncestors)
				{
					RegPath parent = resolved_key.Parent;
					if (this.GetLogicalPathIfRedirect(parent, out wow64_key))
					{
						wow64_key = resolved_key.Rebase(wow64_key);
						return true;
					}
				}
			}
			wow64_key = null;
			return false;
		}

		/// <summary>
		/// Returns true when the key cannot be compared across the views, and false when the
		/// comparison gives Expected. For DifferentAncestors the answer comes from the parent; any
		/// other result gives true.
		/// </summary>
		private bool IsSubjectToWow64Redirect(RegPath key)
		{
			__count.issubjecttowow64redirect++;
			RegKey.KeyCompareResult keyCompareResult;
			if (!RegKey.TryCompareKeys(key, SystemView.CurrentView, key, SystemView.OppositeView, out keyCompareResult)) {
				return true;
			}
			if (keyCompareResult == RegKey.KeyCompareResult.Expected)
			{
				return false;
			}
			return keyCompareResult != RegKey.KeyCompareResult.DifferentAncestors || this.IsSubjectToWow64Redirect(key.Parent);
		}

		private bool IsReflectedInClassesRoot(RegHive hive, string key_name, out string classes_root_name)
		{
			classes_root_name = "";
			return false;
		}

		private long CollectMergeLink(RegHive hive, string key_path, out string resolved_path, out long resolved_uid)
		{
			resolved_path = "";
			resolved_uid = 0L;
			return 0L;
		}

		/// <summary>
		/// Stores a Symlink-type row carrying the raw target string and link_uid, which is 0 when
		/// the target was not collected. If the link's modification time cannot be read,
		/// DateTime.MinValue is stored instead.
		/// </summary>
		private long CollectSymlinkInfo(RegPath path, string wow64_name, long parent_uid, long wow64_parent_uid, long link_uid, string symlink)
		{
			__count.collectsymlinkinfo++;
			DateTime symlinkModifiedTime;
			try {
				symlinkModifiedTime = RegKey.GetSymlinkModifiedTime(path);
			}
			catch (Win32Exception) {
				symlinkModifiedTime = DateTime.MinValue;
			}
			StRegKey stRegKey = new StRegKey(path, symlinkModifiedTime, parent_uid, wow64_parent_uid, link_uid, wow64_name, symlink, RegLinkType.Symlink, false, false);
			stRegKey.Store(this.Db);
			return stRegKey.UID;
		}

		/// <summary>
		/// Takes the first 8 bytes of the SHA-1 of the name, encoded with the system default code
		/// page, and XORs them with key_uid. A result of 0 becomes 1, so 0 keeps meaning "no row".
		/// </summary>
		private long GenerateUid(long key_uid, string value_name)
		{
			__count.generateuid_u_s++;
			using (SHA1 sha = new SHA1CryptoServiceProvider()) {
				byte[] bytes = Encoding.Default.GetBytes(value_name);
				long num = BitConverter.ToInt64(sha.ComputeHash(bytes), 0);
				num ^= key_uid;
				return (num != 0L) ? num : 1L;
			}
		}

		/// <summary>
		/// Marks all values of the key row as collected. Returns false instead of throwing when the
		/// update raises a DbException.
		/// </summary>
		private bool SetKeyValuesComplete(long uid)
		{
			__count.setkeyvaluescomplete++;
			using (Sql<RegistryKeyTbl> sql = new Sql<RegistryKeyTbl>(this.Db)) {
				sql.AddField(RegistryKeyTbl.AllValuesCollected_LTHD, true);
				sql.Where.And(RegistryKeyTbl.UID_LTH, SqlWhere.Operator.Equals, uid);
				try {
					sql.Update(DbException.Throw.Always);
				}
				catch (DbException) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Marks all subkeys of the key row as collected; a DbException gives false.
		/// </summary>
		private bool SetKeySubkeysComplete(long uid)
		{
			__count.setkeysubkeyscomplete++;
			using (Sql<RegistryKeyTbl> sql = new Sql<RegistryKeyTbl>(this.Db)) {
				sql.AddField(RegistryKeyTbl.AllSubkeysCollected_LTHD, true);
				sql.Where.And(RegistryKeyTbl.UID_LTH, SqlWhere.Operator.Equals, uid);
				try {
					sql.Update(DbException.Throw.Always);
				}
				catch (DbException) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Stores a key row from the open handle. When the key is missing, null or unopenable, an
		/// error row is stored instead. Either way the row is stored and its UID cached under the
		/// path as not a symlink.
		/// </summary>
		private long CollectKeyInfo(RegPath path, string wow64_name, long parent_uid, long wow64_parent_uid)
		{
			__count.collectkeyinfo++;
			StRegKey stRegKey = null;
			try {
				RegKey regKey;
				WinError errorCode;
				if (RegKey.TryOpen(path, SystemView.CurrentView, out regKey, out errorCode)) {
					using (regKey) {
						if (regKey == null) {
							stRegKey = new StRegKey(path, parent_uid, wow64_parent_uid, wow64_name, WinError.ERROR_FILE_NOT_FOUND);
						} else {
							stRegKey = new StRegKey(regKey, parent_uid, wow64_parent_uid, wow64_name);
						}
					}
				} else {
					stRegKey = new StRegKey(path, parent_uid, wow64_parent_uid, wow64_name, errorCode);
				}
			}
			catch (Win32Exception ex) {
				stRegKey = new StRegKey(path, parent_uid, wow64_parent_uid, wow64_name, (WinError)ex.NativeErrorCode);
			}
			stRegKey.Store(this.Db);
			this.cache_collected_key_uids[path] = new RegistryCollector.Pair<long, bool>(stRegKey.UID, false);
			return stRegKey.UID;
		}

		/// <summary>
		/// The value row is stored under key_uid, so callers must pass the resolved key's UID.
		/// </summary>
		private long CollectValueInfo(long key_uid, RegValue value)
		{
			__count.collectvalueinfo++;
			StRegValue stRegValue = new StRegValue(value, key_uid);
			stRegValue.Store(this.Db);
			return stRegValue.UID;
		}

		/// <summary>
		/// An empty value_name is used by callers for failures of the key rather than of a single
		/// value.
		/// </summary>
		private long CollectValueError(long key_uid, string value_name, WinError error_code)
		{
			StRegValue stRegValue = new StRegValue(value_name, key_uid, error_code);
			stRegValue.Store(this.Db);
			return stRegValue.UID;
		}

		private RegPath GetKeyAddressFromDatabase(long uid, out bool is_symlink)
		{
			__count.getkeyaddressfromdatabase++;
			return StRegKey.LookupPath(this.Db, uid, out is_symlink);
		}

		/// <summary>
		/// Checks the cache first, then probes UIDs in order starting at the path's hash until a
		/// row has the same hive and exact KeyPath, or a UID has no row, which gives 0. For
		/// example, if H holds another path and H+1 holds this key, the result is H+1. Misses are
		/// not cached.
		/// </summary>
		private long LookupKeyUid(RegPath key, out bool is_symlink)
		{
			__count.lookupkeyuid++;
			this.db_count += 1L;
			RegistryCollector.Pair<long, bool> pair = this.cache_collected_key_uids[key];
			if (pair != null) {
				this.db_hits += 1L;
				this.db_cache_hits += 1L;
				is_symlink = pair.second;
				return pair.first;
			}
			long num = key.Hash;
			for (;;) {
				this.CheckForCancel();
				RegPath keyAddressFromDatabase = this.GetKeyAddressFromDatabase(num, out is_symlink);
				if (keyAddressFromDatabase == null) {
					break;
				}
				// The path comparison is an exact string comparison.
				if (keyAddressFromDatabase.Hive == key.Hive && keyAddressFromDatabase.KeyPath == key.KeyPath)
				{
					this.db_hits += 1L;
					this.cache_collected_key_uids[key] = new RegistryCollector.Pair<long, bool>(num, is_symlink);
					return num;
				}
				num += 1L;
			}
			return 0L;
		}

		/// <summary>
		/// Follows LinkUID from row to row until a row is not a valid link. That row's path and UID
		/// are cached and returned. If a lookup finds no row, the loop ends and the last UID tried
		/// is returned without caching.
		/// </summary>
		private long ResolveFromDatabase(long uid, out RegPath resolved_key)
		{
			__count.resolvefromdatabase++;
			this.count_ResolveFromDatabase += 1;
			RegistryCollector.Pair<RegPath, long> pair = this.cache_resolved_symlinks[uid];
			if (pair != null)
			{
				this.count_ResolveFromDatabase_cache_hit += 1;
				resolved_key = pair.first;
				return pair.second;
			}
			this.count_ResolveFromDatabase_get += 1;
			resolved_key = null;
			long num = uid;
			for (StRegKey stRegKey = StRegKey.Lookup(this.Db, uid); stRegKey != null; stRegKey = StRegKey.Lookup(this.Db, num))
			{
				this.CheckForCancel();
				resolved_key = stRegKey.Path;
				if (!stRegKey.IsValidLink())
				{
					this.cache_resolved_symlinks[uid] = new RegistryCollector.Pair<RegPath, long>(resolved_key, num);
					return num;
				}
				num = stRegKey.LinkUID;
				this.count_ResolveFromDatabase_get += 1;
			}
			return num;
		}

		/// <summary>
		/// Shows the instance's lookup and resolve counters in a message box.
		/// </summary>
		internal void ShowStats()
		{
			string text = "Statistics:\n";
			text += "  Lookup key by UID: " + this.db_hits + " of " + this.db_count + " (" + this.db_cache_hits + " cache hits)\n";
			text += "  Resolve key from database: " + this.count_ResolveFromDatabase + " calls, " + this.count_ResolveFromDatabase_get + " queries (" + this.count_ResolveFromDatabase_cache_hit + " cache hits)\n";
			SdMessageBox.Show(text);
		}

		#endregion

		/// <summary>
		/// Set by both constructors and never null afterwards.
		/// </summary>
		public Alvovio.Diag.Framework.Db Db { get; private set; }

		/// <summary>
		/// Static call counters shared by all instances, incremented on entry to the matching
		/// method.
		/// </summary>
		internal static class __count
		{
			public static long ctor;
			public static long collectkey_p_v;
			public static long collectsubkeys;
			public static long collectfullkeycontents_p_v_b;
			public static long collectfullkeycontents_a_u_v_b;
			public static long collectkeyvalues;
			public static long collectvalue;
			public static long collectvalues;
			public static long collectkey_a_v_a_u;
			public static long rebasekeyifmatch;
			public static long redirectkey;
			public static long getnativepath;
			public static long collecthive;
			public static long collecthivesymlink;
			public static long getcurrentuserkey;
			public static long getlogicalpathifredirect;
			public static long issubjecttowow64redirect;
			public static long isreflectedinclassesroot;
			public static long collectmergelink;
			public static long collectsymlinkinfo;
			public static long generateuid_a;
			public static long generateuid_u_s;
			public static long setkeyvaluescomplete;
			public static long setkeysubkeyscomplete;
			public static long collectkeyinfo;
			public static long collectvalueinfo;
			public static long getkeyaddressfromdatabase;
			public static long lookupkeyuid;
			public static long resolvefromdatabase;

			/// <summary>
			/// Shows every static counter in one message box.
			/// </summary>
			public static void ShowStats()
			{
				SdMessageBox.Show(
					"RegistryCollector performance:" +
					"\n  [constructor]: " + ctor +
					"\n  collectkey(path, view): " + collectkey_p_v +
					"\n  collectsubkeys: " + collectsubkeys +
					"\n  collectsubkeys: " + collectsubkeys +
					"\n  collectfullkeycontents(path,view,bool):" + collectfullkeycontents_p_v_b +
					"\n  collectfullkeycontents(addr,uid,view,bool):" + collectfullkeycontents_a_u_v_b +
					"\n  collectkeyvalues:" + collectkeyvalues +
					"\n  collectvalue:" + collectvalue +
					"\n  collectvalues:" + collectvalues +
					"\n  collectkey(addr,view,addr,uid):" + collectkey_a_v_a_u +
					"\n  rebasekeyifmatch:" + rebasekeyifmatch +
					"\n  redirectkey:" + redirectkey +
					"\n  getnativepath:" + getnativepath +
					"\n  collecthive:" + collecthive +
					"\n  collecthivesymlink:" + collecthivesymlink +
					"\n  getcurrentuserkey:" + getcurrentuserkey +
					"\n  getlogicalpathifredirect:" + getlogicalpathifredirect +
					"\n  issubjecttowow64redirect:" + issubjecttowow64redirect +
					"\n  isreflectedinclassesroot:" + isreflectedinclassesroot +
					"\n  collectmergelink:" + collectmergelink +
					"\n  collectsymlinkinfo:" + collectsymlinkinfo +
					"\n  generateuid(addr):" + generateuid_a +
					"\n  generateuid(uid,name):" + generateuid_u_s +
					"\n  setkeyvaluescomplete:" + setkeyvaluescomplete +
					"\n  setkeysubkeyscomplete:" + setkeysubkeyscomplete +
					"\n  collectkeyinfo:" + collectkeyinfo +
					"\n  collectvalueinfo:" + collectvalueinfo +
					"\n  getkeyaddressfromdatabase:" + getkeyaddressfromdatabase +
					"\n  lookupkeyuid:" + lookupkeyuid +
					"\n  resolvefromdatabase:" + resolvefromdatabase
				);
			}
		}

		/// <summary>
		/// Keys and ControllerOnly are checked when a key is collected, Values when a value is
		/// read, and All in both places.
		/// </summary>
		public enum ProgressType
		{
			None,
			Keys,
			Values,
			All,
			/// <summary>The controller advances once a key, with no text of its own.</summary>
			ControllerOnly
		}
	}
}
