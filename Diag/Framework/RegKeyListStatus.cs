using System.Windows;

using Alvovio.Diag;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Display a list of registry keys and values. The key names and value data get status colors.
	/// </summary>
	public class RegKeyListStatus: RegKeyList
	{
		public ElementStatus ElementStatus { get; set; }
		public RegValueStatusScript Script { get; set; }

		public RegKeyListStatus()
		{
			ElementStatus = new ElementStatus();
			ElementStatus.UseStatus = true;
		}

		/// <summary>
		/// Inherited method from frame work.
		/// </summary>
		protected override void AddRegValues(StRegKey regKey)
		{
			// Null is passed for the value names, so every value of each key is listed and SubKeys
			// is not applied to the table.
			Blocks.Add(new TableRegValuesWithStatus(regKey, null, ElementStatus, Script));
		}
	}
}
