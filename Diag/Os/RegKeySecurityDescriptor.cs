/*
 * Collects the security descriptor of a registry key for an item uid and stores it in the
 * database, or returns the one already stored for that uid. The public Collect parses the key
 * path, opens the key in the given view and passes it to the internal Collect, which looks up a
 * stored row first and otherwise reads the key and stores the result. Both Collect overloads
 * swallow every exception. GetPermissions formats DACL entries as "name: rights", and
 * CheckPermissions looks for one SID holding one exact rights value.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Data;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Os
{
	//---------------------------------------------------------------------
	//	Registry key security descriptor
	//---------------------------------------------------------------------
	public class RegKeySecurityDescriptor : SecurityDescriptor<RegKeyAclEntry>
	{
		/// <summary>
		/// Reads the key's security through RegGetKeySecurity and hands the result to the base
		/// constructor.
		/// </summary>
		private RegKeySecurityDescriptor(long item_uid, RegKey key)
			: base(item_uid, Framework.WinApi.Permissions.RegGetKeySecurity(key))
		{
		}
		private RegKeySecurityDescriptor(Db db, DataRow row)
			: base(db, row)
		{
		}

		public override Kind ItemType { get { return Kind.RegistryKey; } }

		//
		// Static methods
		//

		public static RegKeySecurityDescriptor Lookup(Db db, long item_uid)
		{
			DataRow row = LookupRow(db, item_uid);
			return (row == null) ? null : new RegKeySecurityDescriptor(db, row);
		}

		internal static new RegKeySecurityDescriptor Collect(Db db, long item_uid, RegKey key)
		{
			try
			{
				// Looking up first returns an already stored descriptor as is, so the same item
				// uid is not stored twice.
				RegKeySecurityDescriptor s = Lookup(db, item_uid);
				if (s != null)
					return s;
				s = new RegKeySecurityDescriptor(item_uid, key);
				if (s != null)
					s.Store(db);
				return s;
			}
			catch (Exception)
			{
				// Any failure in lookup, reading or storing yields null instead of an exception.
				return null;
			}
		}

		/// <summary>
		/// Errors from parsing the path or opening the key are swallowed, and a null key stores
		/// nothing.
		/// </summary>
		public static void Collect(Db db, long item_uid, string keyPath, SystemView KeyView)
		{
			try
			{
				RegPath regPath = new RegPath(keyPath);
				if (regPath != null)
				{
					using (RegKey key = RegKey.Open(regPath, KeyView))
					{
						if (key != null)
						{
							Collect(db, item_uid, key);
						}
					}
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Pretty list of permissions
		/// </summary>
		public override List<string> GetPermissions()
		{
			List<string> perms = new List<string>();
			foreach (RegKeyAclEntry entry in DACL)
			{
				// Inherit-only entries apply only to child objects, so they are left out of the
				// key's own list.
				if (!entry.IsInheritOnly)
				{
					string perm = entry.Entity.Name;
					perm += ": ";
					perm += entry.RightsString;
					perms.Add(perm);
				}
			}
			return perms;
		}

		public bool CheckPermissions(RegistryRights Permission, string GroupSid)
		{
			foreach (RegKeyAclEntry entry in DACL)
			{
				if (entry.Entity.SID.Equals(GroupSid))
				{
					// Rights must equal Permission exactly; an entry holding more rights than
					// asked for does not match.
					if (entry.Rights == Permission)
					{
						return true;
					}
				}
			}
			return false;
		}

	}
}
