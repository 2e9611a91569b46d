/*
 * Ping singleton for ProductStatus items in a ProductStatusList; its empty body leaves all
 * behaviour to the generic base.
 */
using System.Collections.Concurrent;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Webrep;
using Alvovio.Diag;

using Alvovio.Help.Globals;

namespace Alvovio.Help.DC
{
	public class ProductStatusPings : Pings.JsonListPingSingleton<ProductStatusPings, ProductStatusList, ProductStatus>
	{
	}
}
