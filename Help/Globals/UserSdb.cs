using Alvovio.Diag.Framework;
using Alvovio.Help.DC;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// The report database of this run.
	/// </summary>
	public class UserSdb
	{
		public static UserSdb Current { get; } = new UserSdb();

		public SdbFile Sdb { get; set; }
		public bool IsPresent { get { return Sdb != null; } }

		public Db OpenDb()
		{
			return Sdb.OpenDb();
		}
	}
}
