/*
 * A product's custom menu entries: placement via SeparateFromOtherProducts and ShowAfterProducts,
 * the item list, and RunAction taking an item id.
 */
using System.Collections.Generic;
using System.Text;			// StringBuider
using System.Diagnostics;	// Process
using System.IO;			// Path

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;


namespace Alvovio.Help
{
	public interface ICustomMenuItems
	{
		string Product { get; }
		bool SeparateFromOtherProducts { get; }
		string[] ShowAfterProducts { get; }
		List<CustomMenuItem> MenuItems { get; }

		void RunAction(string id);
	}
}
