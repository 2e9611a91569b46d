/*
 * Credential field contract: id, name, lock and display flags, emptiness and cloning;
 * IDbTestConnection exposes a database test status string.
 */
using System.Security;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag
{
	public interface ICredField
	{
		string Id { get; }
		string Name { get; }
		bool IsLocked { get; set; }
		bool IsDisplayed { get; set; }
		bool IsEmpty { get; }
		ICredField Clone();
	}

	public interface IDbTestConnection
	{
		string DbTestStatus { get; }

	}
}
