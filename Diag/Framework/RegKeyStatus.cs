using System.Windows;

using Alvovio.Diag;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Display a particular registry key and values. The key name and value data get status colors.
	/// </summary>
	public class RegKeyStatus: RegKey
	{
		public ElementStatus ElementStatus { get; set; }
		public RegValueStatusScript Script { get; set; }

		public RegKeyStatus()
		{
			ElementStatus = new ElementStatus();
			ElementStatus.UseStatus = true;
		}

		/// <summary>
		/// Inherited method from frame work.
		/// </summary>
		protected override void AddRegValues(StRegKey regKey)
		{
			// Unlike RegKeyListStatus, the configured value names are passed on, so only those
			// values are listed when any are given.
			Blocks.Add(new TableRegValuesWithStatus(regKey, Values, ElementStatus, Script));
		}
	}
}
