/*
 * A TextBlock whose ToString returns its Text instead of the type name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.Obsolete
{
	public class SortableTextBlockHeader : TextBlock
	{
		public override String ToString()
		{
			return this.Text;
		}
	}
}
