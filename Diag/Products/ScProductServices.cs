/*
 * Base for product collectors: a subclass lists its services, and Run passes them to ScServices
 * under this collector's name, falling back to the type name, then returns Success.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Products
{
	public abstract class ScProductServices : Collector
	{
		protected override bool AddNameToSource
		{
			get { return true; }
		}

		protected abstract List<ScService> Services
		{
			get;
		}

		public override Tables.SdCmdTbl.Status Run()
		{
			new ScServices(Services).DirectCmd(new ObjectName(this), Name ?? GetType().Name, null);
			return Tables.SdCmdTbl.Status.Success;
		}
	}
}
