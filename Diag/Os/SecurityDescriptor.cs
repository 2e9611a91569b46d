using System;
using System.Collections.Generic;
using System.Data;
using System.Security.AccessControl;
using System.Security.Principal;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// One access control entry of a stored security descriptor.
	/// </summary>
	public class AclEntry
	{
		/// <summary>The account the entry is for.</summary>
		public UserSid Entity { get; internal set; }
		public AceQualifier AceType { get; internal set; }
		public AceFlags Flags { get; internal set; }
		/// <summary>The access mask.</summary>
		public int AccessMask { get; internal set; }

		public bool IsInheritOnly { get { return (Flags & AceFlags.InheritOnly) != 0; } }

		/// <summary>The kind of item (PermissionsOwner.ItemType) whose entries these are.</summary>
		internal virtual int ItemKind { get { return 0; } }
		public bool IsInherited { get { return (Flags & AceFlags.Inherited) != 0; } }
	}

	/// <summary>
	/// An entry of a registry key's access list.
	/// </summary>
	public class RegKeyAclEntry : AclEntry
	{
		internal override int ItemKind { get { return (int)PermissionsOwner.FsItemType.RegistryKey; } }

		public RegistryRights Rights { get { return (RegistryRights)AccessMask; } }

		/// <summary>"Deny " for deny entries, then the rights.</summary>
		public string RightsString
		{
			get { return (AceType == AceQualifier.AccessDenied ? "Deny " : "") + Rights.ToString(); }
		}
	}

	/// <summary>
	/// Owner, group and access list of a collected item (file, folder, registry key), stored in
	/// PermissionsOwner (one row an item) and PermissionsAcl (one row an entry), with each
	/// account in UserSids.
	/// </summary>
	public abstract class SecurityDescriptor<T> where T : AclEntry, new()
	{
		/// <summary>An integer column (SQLite gives Int64) as int; 0 for null.</summary>
		static int ToInt(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		/// <summary>Kind of item; stored as PermissionsOwner.ItemType.</summary>
		public enum Kind
		{
			File = 1,
			Directory = 2,
			RegistryKey = 3,
		}

		public long ItemUID { get; private set; }
		public UserSid Owner { get; private set; }
		public UserSid Group { get; private set; }
		public List<T> DACL { get; private set; }

		public abstract Kind ItemType { get; }

		public abstract List<string> GetPermissions();

		/// <summary>From a binary self-relative security descriptor.</summary>
		protected SecurityDescriptor(long item_uid, byte[] security_descriptor)
		{
			ItemUID = item_uid;
			DACL = new List<T>();
			RawSecurityDescriptor sd = new RawSecurityDescriptor(security_descriptor, 0);
			Owner = sd.Owner == null ? null : new UserSid(sd.Owner);
			Group = sd.Group == null ? null : new UserSid(sd.Group);
			if (sd.DiscretionaryAcl != null) {
				foreach (GenericAce ace in sd.DiscretionaryAcl) {
					KnownAce known = ace as KnownAce;
					if (known == null) {
						continue;
					}
					CommonAce common = ace as CommonAce;
					DACL.Add(new T {
						Entity = new UserSid(known.SecurityIdentifier),
						AceType = common != null ? common.AceQualifier : AceQualifier.AccessAllowed,
						Flags = ace.AceFlags,
						AccessMask = known.AccessMask,
					});
				}
			}
		}

		/// <summary>From a stored PermissionsOwner row (ItemUID, owner SID, group SID); the entries are read from PermissionsAcl.</summary>
		protected SecurityDescriptor(Db db, DataRow row)
		{
			ItemUID = SdConvert.ChangeType<long>(row[0], 0L);
			Owner = SidOf(db, row[1]);
			Group = SidOf(db, row[2]);
			DACL = new List<T>();
			using (Sql<PermissionsAcl> sql = new Sql<PermissionsAcl>(db)) {
				sql.AddFields(PermissionsAcl.Sid_LTH, PermissionsAcl.AceTypeI, PermissionsAcl.AceFlags_LTH, PermissionsAcl.AccessMask_LTH);
				sql.Where.And(PermissionsAcl.ItemUID_LTH, SqlWhere.Operator.Equals, ItemUID);
				sql.Where.And(PermissionsAcl.ItemType_LTHD, SqlWhere.Operator.Equals, (int)ItemType);
				sql.AddOrderBy(PermissionsAcl.AceIndex_LTH);
				foreach (DataRow ace in sql.ExecuteRows().Rows) {
					DACL.Add(new T {
						Entity = SidOf(db, ace[0]),
						AceType = (AceQualifier)ToInt(ace[1]),
						Flags = (AceFlags)ToInt(ace[2]),
						AccessMask = ToInt(ace[3]),
					});
				}
			}
		}

		static UserSid SidOf(Db db, object sid)
		{
			if (sid == null || sid == DBNull.Value || sid.ToString().Length == 0) {
				return null;
			}
			return UserSid.Lookup(db, sid.ToString()) ?? new UserSid(sid.ToString());
		}

		/// <summary>The stored PermissionsOwner row of an item of this kind; null when there is none.</summary>
		protected static DataRow LookupRow(Db db, long item_uid)
		{
			int kind = new T().ItemKind;
			using (Sql<PermissionsOwner> sql = new Sql<PermissionsOwner>(db)) {
				sql.AddFields(PermissionsOwner.ItemUID_LTH, PermissionsOwner.OwnerSid_LTH, PermissionsOwner.GroupSid_LTH);
				sql.Where.And(PermissionsOwner.ItemUID_LTH, SqlWhere.Operator.Equals, item_uid);
				sql.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, kind);
				DataTable rows = sql.ExecuteRows();
				return rows.Rows.Count == 0 ? null : rows.Rows[0];
			}
		}

		/// <summary>Writes the owner row, one row an entry, and each account.</summary>
		public void Store(Db db)
		{
			using (Sql<PermissionsOwner> sql = new Sql<PermissionsOwner>(db)) {
				sql.AddField(PermissionsOwner.ItemUID_LTH, ItemUID);
				sql.AddField(PermissionsOwner.ItemType_LTHD, (int)ItemType);
				sql.AddField(PermissionsOwner.OwnerSid_LTH, Owner == null ? null : Owner.SID);
				sql.AddField(PermissionsOwner.GroupSid_LTH, Group == null ? null : Group.SID);
				sql.Insert();
			}
			if (Owner != null) {
				Owner.Store(db);
			}
			if (Group != null) {
				Group.Store(db);
			}
			for (int i = 0; i < DACL.Count; i++) {
				T ace = DACL[i];
				using (Sql<PermissionsAcl> sql = new Sql<PermissionsAcl>(db)) {
					sql.AddField(PermissionsAcl.ItemUID_LTH, ItemUID);
					sql.AddField(PermissionsAcl.ItemType_LTHD, (int)ItemType);
					sql.AddField(PermissionsAcl.AceIndex_LTH, i);
					sql.AddField(PermissionsAcl.Sid_LTH, ace.Entity.SID);
					sql.AddField(PermissionsAcl.AceTypeI, (int)ace.AceType);
					sql.AddField(PermissionsAcl.AceFlags_LTH, (int)ace.Flags);
					sql.AddField(PermissionsAcl.AccessMask_LTH, ace.AccessMask);
					sql.Insert();
				}
				ace.Entity.Store(db);
			}
		}
	}
}
