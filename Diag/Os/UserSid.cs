/*
 * Holds a Windows account SID with its domain, name and account type, built either by resolving a
 * SecurityIdentifier through LookupAccountSid or from a UserSids row. Store inserts a row only
 * when the SID is found neither in a static in-memory cache nor in the database. Either way of
 * finding it adds the SID to the cache. The cache is keyed by the SID string alone and is shared
 * by every Db passed in.
 */
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Os
{
	using Permissions = Alvovio.Diag.Framework.WinApi.Permissions;

	public class UserSid
	{
		UserSid(DataRow row)
		{
			// The column order matches the columns array used by Lookup: SID, domain, name, then
			// type.
			this.SID = row[0].ToString();
			this.Domain = row[1].ToString();
			this.Name = row[2].ToString();
			// ChangeType is given 0 as its fallback value.
			this.AccountType = (Permissions.SID_NAME_USE)row[3].ChangeType<int>(0);
		}

		public UserSid(SecurityIdentifier sid)
		{
			this.SID = sid.ToString();
			string name;
			string domain;
			Permissions.SID_NAME_USE sidUse;
			// If the lookup fails, Name and Domain stay null and AccountType keeps its default, so
			// Store then writes only the SID and the type.
			if (Permissions.LookupAccountSid(sid, out name, out domain, out sidUse))
			{
				this.Name = name;
				this.Domain = domain;
				this.AccountType = sidUse;
			}
		}
		public UserSid(string sid)
			: this(new SecurityIdentifier(sid))
		{ }

		public string SID { get; private set; }
		public string Domain { get; private set; }
		public string Name { get; private set; }
		public Permissions.SID_NAME_USE AccountType { get; private set; }

		//
		// Storage
		//

		public void Store(Db db)
		{
			// CacheLookup also queries the database, so a SID stored earlier is not inserted
			// again.
			if (null == CacheLookup(db, SID))
			{
				Sql<UserSids> ss = new Sql<UserSids>(db);
				ss.AddField(UserSids.SID_LTH, SID);
				if (Domain != null)
					ss.AddField(UserSids.Domain_LTH, Domain);
				if (Name != null)
					ss.AddField(UserSids.Name_LTH, Name);
				ss.AddField(UserSids.SidType_LTHD, (int)AccountType);
				ss.Insert();
				// CacheLookup returned null, so the SID is not yet in sid_list and Add does not
				// meet a duplicate key.
				CacheAdd();
			}
		}
		static Field[] columns = { UserSids.SID_LTH, UserSids.Domain_LTH, UserSids.Name_LTH, UserSids.SidType_LTHD };

		internal static UserSid Lookup(Db db, string sid)
		{
			Sql<UserSids> ss = new Sql<UserSids>(db);
			ss.Where.And(UserSids.SID_LTH, SqlWhere.Operator.Equals, sid);
			ss.AddFields(columns);
			
			DataTable rows = ss.ExecuteRows();
			if (rows.Rows.Count > 0)
				return new UserSid(rows.Rows[0]);
			return null;
		}

		/// <summary>
		/// Static cache keyed by SID string and shared across all Db instances; entries are never
		/// removed.
		/// </summary>
		static Dictionary<string, UserSid> sid_list = new Dictionary<string, UserSid>();

		private static UserSid CacheLookup(Db db, string sid)
		{
			UserSid cached_sid;
			if (sid_list.TryGetValue(sid, out cached_sid))
				return cached_sid;
			cached_sid = Lookup(db, sid);
			if (cached_sid != null)
			{
				cached_sid.CacheAdd();
			}
			return cached_sid;
		}

		private void CacheAdd()
		{
			sid_list.Add(this.SID, this);
		}



		public override string ToString()
		{
			return SID;
		}
	}
}
