/*
 * A TestResult that also names a product and carries article links, and creates those links with
 * itself as their source object.
 */
using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	public class TestResultEx : TestResult
	{
		public virtual string ShortName { get; set; }
		public virtual List<RptKb> Kbs { get; set; }
        
		public TestResultEx()
		{

		}

		public TestResultEx(string id, string shortName) : base(id)
		{
			ShortName = shortName;
		}

		public RptKb NewKb(string title, int reportSubGuid, string purpose, string destUrl)
		{
			return new RptKb(title, new ObjectName(this, ShortName), reportSubGuid, purpose, destUrl);
		}

		/// <summary>
		/// The base Create copies the shared fields; the short name and the same article list
		/// object, not a copy of it, are added here.
		/// </summary>
		public override TestResult Create()
		{
			var sm = new TestResultEx();
			Create(sm);
			sm.ShortName = ShortName;
			sm.Kbs = Kbs;
			return sm;
		}
	}
}
