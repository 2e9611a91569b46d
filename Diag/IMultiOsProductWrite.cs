using System.Collections.Generic;

using Alvovio.Help;

using Sd = Alvovio.Diag;
using Sdf = Alvovio.Diag.Framework;
using Sdt = Alvovio.Diag.Tables;
using Sdw = Alvovio.Diag;

namespace Alvovio.Diag
{
	/// <summary>
	/// Describes an additional interface that could apply to a product write
	/// that supports more than one OS type.
	/// </summary>
	public interface IMultiOsProductWrite
	{
		/// <summary>
		/// Implementers supply product collection, advanced scan options UI and extra UI for the
		/// selected scan categories.
		/// </summary>
		void OnCollectProduct();
		IEnumerable<IAdvancedScanOptionsUi> OnCreateAdvancedScanOptionsUi();
		void OnDisplayUiExt(Sdf.UiDotNetType dotNet,
			IEnumerable<Sd.Database.ProdScan.CategoryType> categories);
	}
}
