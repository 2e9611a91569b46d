using System;
using System.Collections.Generic;
using System.Data;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// A registry value as stored in the report (RegistryValueTbl): its key's uid, name, type,
	/// data (as text and raw bytes) or the error met reading it.
	/// </summary>
	public class StRegValue
	{
		/// <summary>An integer column (SQLite gives Int64) as int; 0 for null.</summary>
		static int ToInt(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		public long UID { get; private set; }
		public long ParentKey { get; private set; }
		public long ParentUID { get { return ParentKey; } }
		public string Name { get; private set; }
		public RegValueKind Type { get; private set; }
		/// <summary>The data as text: strings as they are, DWORD/QWORD in decimal, multi-strings joined by commas, binary as hex.</summary>
		public string Value { get; private set; }
		public byte[] Data { get; private set; }
		public WinError Error { get; private set; }

		public string TypeName { get { return TypeNameOf(Type); } }

		#region Construction

		public StRegValue(RegValue value, long key_uid)
		{
			ParentKey = key_uid;
			Name = value.Name.ToLowerInvariant();
			Type = value.Kind;
			Data = value.Data;
			object data = value.GetValue();
			Value = data is string[] ? string.Join(",", (string[])data) + "," : data is byte[] ? BitConverter.ToString((byte[])data).Replace("-", "") : value.StringValue;
			Error = WinError.SUCCESS;
		}

		/// <summary>A value that could not be read; error says why.</summary>
		public StRegValue(string value_name, long key_uid, WinError error)
		{
			ParentKey = key_uid;
			Name = (value_name ?? "").ToLowerInvariant();
			Type = RegValueKind.None;
			Error = error;
		}

		private StRegValue(DataRow row)
		{
			UID = SdConvert.ChangeType<long>(row[0], 0L);
			ParentKey = SdConvert.ChangeType<long>(row[1], 0L);
			Name = row[2].ToString();
			Type = (RegValueKind)ToInt(row[3]);
			Value = row[4] == DBNull.Value ? null : row[4].ToString();
			Data = row[5] as byte[];
			Error = (WinError)ToInt(row[6]);
		}

		static readonly Field[] _Columns = {
			RegistryValueTbl.UID_LTH, RegistryValueTbl.ParentKey_LTH, RegistryValueTbl.Name_LTH, RegistryValueTbl.TypeI,
			RegistryValueTbl.Value_LTH, RegistryValueTbl.Data_LTH, RegistryValueTbl.ErrorI,
		};

		static string TypeNameOf(RegValueKind kind)
		{
			switch (kind) {
			case RegValueKind.String: return "REG_SZ";
			case RegValueKind.StringExpand: return "REG_EXPAND_SZ";
			case RegValueKind.Binary: return "REG_BINARY";
			case RegValueKind.Dword: return "REG_DWORD";
			case RegValueKind.MultiString: return "REG_MULTI_SZ";
			case RegValueKind.Qword: return "REG_QWORD";
			case RegValueKind.None: return "REG_NONE";
			}
			return "REG_UNKNOWN";
		}

		#endregion

		#region Values

		/// <summary>Read without error.</summary>
		public bool IsPresent()
		{
			return Error == WinError.SUCCESS;
		}

		/// <summary>True for a nonzero number or the text "1"/"true".</summary>
		public bool BoolValue
		{
			get {
				long n;
				if (long.TryParse(Value, out n)) {
					return n != 0;
				}
				return string.Equals(Value, "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>A REG_EXPAND_SZ value with its environment variables expanded; other values as they are.</summary>
		public string ExpandedValue
		{
			get { return Type == RegValueKind.StringExpand && Value != null ? Environment.ExpandEnvironmentVariables(Value) : Value; }
		}

		/// <summary>The strings of a REG_MULTI_SZ value (null for other types).</summary>
		public string[] MultiString
		{
			get {
				if (Type != RegValueKind.MultiString || Data == null) {
					return null;
				}
				return System.Text.Encoding.Unicode.GetString(Data).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
			}
		}

		/// <summary>A FILETIME value (QWORD or 8 binary bytes) as a span of 100-ns ticks.</summary>
		public TimeSpan FiletimeValue
		{
			get {
				if (Data != null && Data.Length >= 8) {
					return new TimeSpan(BitConverter.ToInt64(Data, 0));
				}
				return new TimeSpan(long.Parse(Value));
			}
		}

		#endregion

		#region Storage

		/// <summary>Inserts the row; its uid is the row id SQLite gives it (UID_LTH is the INTEGER primary key).</summary>
		public void Store(Db db)
		{
			using (Sql<RegistryValueTbl> sql = new Sql<RegistryValueTbl>(db)) {
				sql.AddField(RegistryValueTbl.ParentKey_LTH, ParentKey);
				sql.AddField(RegistryValueTbl.Name_LTH, Name);
				sql.AddField(RegistryValueTbl.TypeI, (int)Type);
				sql.AddField(RegistryValueTbl.TypeName_LTH, TypeName);
				sql.AddField(RegistryValueTbl.Value_LTH, Value);
				sql.AddField(RegistryValueTbl.Data_LTH, Data);
				sql.AddField(RegistryValueTbl.ErrorI, (int)Error);
				UID = sql.Insert();
			}
		}

		/// <summary>Removes the collected row of this value.</summary>
		public void Delete(Db db)
		{
			using (Sql<RegistryValueTbl> sql = new Sql<RegistryValueTbl>(db)) {
				sql.TryDelete(new SqlWhere().And(RegistryValueTbl.UID_LTH, SqlWhere.Operator.Equals, UID));
			}
		}

		static List<StRegValue> Select(Db db, SqlWhere where)
		{
			List<StRegValue> list = new List<StRegValue>();
			using (Sql<RegistryValueTbl> sql = new Sql<RegistryValueTbl>(db)) {
				sql.AddFields(_Columns);
				sql.Where.And(where);
				foreach (DataRow row in sql.ExecuteRows().Rows) {
					list.Add(new StRegValue(row));
				}
			}
			return list;
		}

		public static StRegValue Lookup(Db db, long uid)
		{
			List<StRegValue> list = Select(db, new SqlWhere().And(RegistryValueTbl.UID_LTH, SqlWhere.Operator.Equals, uid));
			return list.Count == 0 ? null : list[0];
		}

		public static List<StRegValue> LookupAllByKey(Db db, long key_uid)
		{
			return Select(db, new SqlWhere().And(RegistryValueTbl.ParentKey_LTH, SqlWhere.Operator.Equals, key_uid));
		}

		/// <summary>The last stored value of this name under the key; null when none.</summary>
		public static StRegValue LookupByKey(Db db, long key_uid, string value_name)
		{
			List<StRegValue> list = Select(db, new SqlWhere()
				.And(RegistryValueTbl.ParentKey_LTH, SqlWhere.Operator.Equals, key_uid)
				.And(RegistryValueTbl.Name_LTH, SqlWhere.Operator.Equals, (value_name ?? "").ToLowerInvariant()));
			return list.Count == 0 ? null : list[list.Count - 1];
		}

		/// <summary>A collected value by key path and name in a view; null when it was not collected.</summary>
		public static StRegValue LookupByPath(Db db, string key_path, string value_name, SystemView view)
		{
			StRegKey key = StRegKey.LookupByPath(db, key_path, view);
			return key == null ? null : LookupByKey(db, key.UID, value_name);
		}

		/// <summary>Collects the value now (a row is always written) and returns it.</summary>
		public static StRegValue CollectValueOf(Db db, string key_path, string value_name, SystemView view)
		{
			return Lookup(db, new RegistryCollector(db, null).CollectValue(key_path, value_name, view));
		}

		#endregion
	}
}
