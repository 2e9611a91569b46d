using System;
using System.Collections.Generic;
using System.Data;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// used to allow outside parsing of diag results.
	/// </summary>
	public class SdGroupsTbl : Framework.Table
	{
		/// <summary>
		/// This is a link table from an item, identified by type and uid, to group names. Each row
		/// is one item and group pair.
		/// </summary>
		private const string _tableName = "SdGroupsTbl";
		public static string ToString() { return _tableName; }
		public Fields Columns { get; private set; }

		//Fields
		public static Framework.Field ItemUID_LTH { get { return new Framework.Field(_tableName, Fields.ItemUID_LTH); } }
		public static Framework.Field TypeI_LTHD { get { return new Framework.Field(_tableName, Fields.TypeI_LTHD); } }
		public static Framework.Field Group_LTH { get { return new Framework.Field(_tableName, Fields.Group_LTH); } }

		/// <summary>
		/// The code checks and then inserts, so the same type, uid and group triple is not added
		/// twice by this call. Two calls running at once could still both insert.
		/// </summary>
		public static void AddGroupForItem(Framework.Db db, ItemType type, long uid, string group)
		{
			long count = 0;
			using (Framework.Sql<SdGroupsTbl> sql = new Framework.Sql<SdGroupsTbl>(db))
			{
				sql.Where.And(TypeI_LTHD, Framework.SqlWhere.Operator.Equal, (int)type);
				sql.Where.And(ItemUID_LTH, Framework.SqlWhere.Operator.Equal, uid);
				sql.Where.And(Group_LTH, Framework.SqlWhere.Operator.Equal, group);
				count = sql.RowCount();
			}

			if (count == 0)
			{
				using (Framework.Sql<SdGroupsTbl> sql = new Framework.Sql<SdGroupsTbl>(db))
				{
					sql.AddField(TypeI_LTHD, (int)type);
					sql.AddField(ItemUID_LTH, uid);
					sql.AddField(Group_LTH, group);
					sql.Insert();
				}
			}
		}

		/// <summary>
		/// Each group costs one count query plus a possible insert.
		/// </summary>
		public static void AddGroupsForItem(Framework.Db db, ItemType type, long uid, ICollection<string> groups)
		{
			foreach(string group in groups)
			{
				AddGroupForItem(db, type, uid, group);
			}
		}

		/// <summary>
		/// Adds a collection of groups to each item uid in a collection of uids, without duplicating the groups
		/// </summary>
		/// <param name="db">Database</param>
		/// <param name="type">type of the items</param>
		/// <param name="uids">Collection of uids to have the groups associated to</param>
		/// <param name="groups">The collection of groups to associate with each uid</param>
		/// <param name="skip_uid_zero">true to skip UIDs with 0 as the UID</param>
		public static void AddGroupsForItems(Framework.Db db, ItemType type, ICollection<Int64> uids, ICollection<string> groups, bool skip_uid_zero = true)
		{
			// If there are no groups, nothing is queried or written.
			if (groups.Count > 0)
			{
				// Below 100 uids, each triple is checked against the database. Note that this path
				// ignores skip_uid_zero and will also add uid 0.
				if (uids.Count < 100)
				{
					// This case should only be taken if the amount of uids is a small list
					// It makes sure to not allow any duplicate entries of the same type, uid, and group
					foreach (Int64 uid in uids)
					{
						AddGroupsForItem(db, type, uid, groups);
					}
				}
				else
				{
					// This case should be used for somewhat larger lists of uids, too large to check db for dups for each uid, type, group combo but smaller than 10,000 for a '~' version to easily fit in the sql string
					HashSet<string> hash = new HashSet<string>();
					// This loads every existing uid and group pair for this type and these groups
					// in one query, so duplicates are detected in memory instead.
					using (Framework.Sql<SdGroupsTbl> sql = new Framework.Sql<SdGroupsTbl>(db))
					{
						sql.AddFields(ItemUID_LTH, Group_LTH);
						sql.Where.And(TypeI_LTHD, Framework.SqlWhere.Operator.Equal, (int)type);
						sql.Where.And(Group_LTH, Framework.SqlWhere.Operator.IsIn, Framework.SqlBase.EscapeValues(groups));
						DataRowCollection rows = sql.ExecuteRows().Rows;
						foreach (DataRow row in rows)
						{
							// The key format must match the one built below, "uid|group". For
							// example, uid 42 in group "net" gives "42|net".
							string key = (row[0] ?? "") + "|" + (row[1] ?? "");
							hash.Add(key);
						}
					}
					foreach (Int64 uid in uids)
					{
						if (uid != 0 || !skip_uid_zero)
						{
							foreach (string group in groups)
							{
								string key = uid + "|" + group;
								if (!hash.Contains(key))
								{
									using (Framework.Sql<SdGroupsTbl> sql = new Framework.Sql<SdGroupsTbl>(db))
									{
										sql.AddField(TypeI_LTHD, (int)type);
										sql.AddField(ItemUID_LTH, uid);
										sql.AddField(Group_LTH, group);
										sql.Insert();
									}
									// Adding the key right after the insert stops a repeated uid
									// or group in the input from inserting a second row.
									hash.Add(key);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up a list of groups for a file/key/value/folder based on UID
		/// </summary>
		/// <param name="db">Database</param>
		/// <param name="type">ItemType</param>
		/// <param name="uid">UID</param>
		/// <returns>List of strings</returns>
		public static List<string> LookupGroupsForItem(Framework.Db db, ItemType type, long uid)
		{
			List<string> groups = new List<string>();

			using (Framework.Sql<SdGroupsTbl> sql = new Framework.Sql<SdGroupsTbl>(db))
			{
				sql.AddField(Group_LTH);
				sql.Where.And(TypeI_LTHD, Framework.SqlWhere.Operator.Equal, (int)type);
				sql.Where.And(ItemUID_LTH, Framework.SqlWhere.Operator.Equal, uid);

				foreach (DataRow row in sql.ExecuteRows().Rows)
				{
					// The groups come back in whatever order the database returns them. Duplicates
					// can appear if rows were inserted by some path other than these methods.
					groups.Add(row[0].ToString());
				}
			}

			return groups;
		}

		#region Table Fields
		/// <summary>
		/// fields in the table.  This is the means to access them in sql statements, when there is no class 
		/// available to easily do it.
		/// </summary>
		public enum Fields
		{
			/// <summary>
			/// No columns are indexed, so lookups by type and uid scan the table.
			/// </summary>
			[Framework.FieldEnum(Framework.FieldType.Int64)]ItemUID_LTH = 0,
			[Framework.FieldEnum(Framework.FieldType.Integer)]TypeI_LTHD,
			[Framework.FieldEnum(Framework.FieldType.Text)]Group_LTH,
		}
		#endregion

		#region Return Enums
		/// <summary>
		/// File = 1 deliberately aliases BinaryFile, and the members after it continue from there:
		/// RegKey is 2, RegValue is 3 and Directory is 4. TextFile is 0.
		/// </summary>
		public enum ItemType
		{
			TextFile,
			BinaryFile,
			File = 1,
			RegKey,
			RegValue,
			Directory
		}
		#endregion
	}
}
