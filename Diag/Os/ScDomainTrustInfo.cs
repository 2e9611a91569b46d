/*
 * Records each trust relationship of the machine's current domain as a row of a trust table, then
 * publishes a grid view over that table. Everything runs in one database transaction, so any
 * failure rolls back the inserted rows and the collector reports a warning instead of an error.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Linq;
using System.DirectoryServices.ActiveDirectory;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Collects the active domain trusts lists known to the workstation.
	/// </summary>
	public class ScDomainTrustInfo : Collector
    {
		public override SdCmdTbl.Status Run()
        {
			try
			{
				ResetProgress(ProgressModeType.Marquee, "GetDomainTrust_LT");
				Sql.TransactionBegin(Db);
				// Throws when the machine is not joined to a domain or the domain cannot be
				// reached; the catch below turns that into a Warning.
				TrustRelationshipInformationCollection Trusts = Domain.GetCurrentDomain().GetAllTrustRelationships();
				// Create the domain trust table in the database
				new CreateDb(Db).TableCreate(new global::DomainTrustTbl());

				// With no trusts the table stays empty, but the view is still written.
				foreach (TrustRelationshipInformation Trust in Trusts)
				{
					using (Sql<global::DomainTrustTbl> q = new Sql<global::DomainTrustTbl>(Db))
					{
						q.AddField(global::DomainTrustTbl.TrustDomain_LTH, Trust.TargetName);
						q.AddField(global::DomainTrustTbl.TrustDirection_LTHD, Language.Append(Trust.TrustDirection));
						q.AddField(global::DomainTrustTbl.TrustType_LTHD, Language.Append(Trust.TrustType));
						q.Insert(DbException.Throw.Yes);
					}
				}
				// Selects the three columns just inserted, for display.
				Sql vQ = new Sql(Db, global::DomainTrustTbl.ToString());
				vQ.AddField(global::DomainTrustTbl.TrustDomain_LTH);
				vQ.AddField(global::DomainTrustTbl.TrustDirection_LTHD);
				vQ.AddField(global::DomainTrustTbl.TrustType_LTHD);

				new ScGridView(vQ, new ObjectName(this), "Os_LT\\User_LT\\DomainTrustInfo_LT").Write(Db);
				Sql.TransactionEnd(Db);
				return SdCmdTbl.Status.Complete;
			}
			catch (Exception _Exception)
			{
				Sql.TransactionRollBack(Db);
				_Exception.ReportTo(ReportException.To.User, Db);
				return SdCmdTbl.Status.Warning;
			}
        }
    }
}
