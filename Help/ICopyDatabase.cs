/*
 * Set Source and Destination, then call Copy, as SdbFile does.
 */
using System.IO;			// Path

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;


namespace Alvovio.Help
{
	public interface ICopyDatabase
	{
		string Source { get; set; }
		string Destination { get; set; }
		void Copy();
	}
}
