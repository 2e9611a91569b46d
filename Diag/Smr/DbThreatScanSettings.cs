/*
 * Persists a ThreatScanSettings object as a stored database variable through the DbVarClass base,
 * tied to Smr.dll.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Smr
{

public class DbThreatScanSettings : DbVarClass<DbThreatScanSettings>
{
	protected override string Dll { get { return "Smr.dll"; } }

	public ThreatScanSettings Settings {get;set;}

	public	DbThreatScanSettings() : base()  {}
};

}
