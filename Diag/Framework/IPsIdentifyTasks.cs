/*
 * Callbacks for a DataRow that matched or did not match, given the Db.
 */
using System.Data;

using Alvovio.Diag.Framework.PrepareScript;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public interface IPsIdentifyTasks
	{
		void Matched(Db db, DataRow dataRow);
		void NotMatched(Db db, DataRow dataRow);
	}
}
