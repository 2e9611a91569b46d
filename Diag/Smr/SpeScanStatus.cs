/*
 * Carries seven scan result counters and sends them as a ping under the module name
 * Spe_Scan_Status. The caller sets the counters, then SendPing turns each one into a named string
 * parameter and calls the base Send.
 */
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Ping reporting the result counts of a scan.
    /// </summary>
    internal class SpeScanStatus : Ping
    {
        internal int NotSuspicious
        {
            get;
            set;
        }

        internal int CanRepair
        {
            get;
            set;
        }

        internal int CantRepair
        {
            get;
            set;
        }

        internal int NotSuspiciousCantRepair
        {
            get;
            set;
        }

        internal int DetectionsRep
        {
            get;
            set;
        }

        internal int DetectionsEngine
        {
            get;
            set;
        }

        internal int Total
        {
            get;
            set;
        }

        internal SpeScanStatus()
        {
            Module = "Spe_Scan_Status";
        }

        /// <summary>
        /// Each counter is written with int.ToString under the same name as its property, in a
        /// fixed order. The values are read at the moment of the call, so all counters must be set
        /// before it.
        /// </summary>
        internal void SendPing()
        {
            ParameterList.Add(new Parameter("NotSuspicious", NotSuspicious.ToString()));
            ParameterList.Add(new Parameter("CanRepair", CanRepair.ToString()));
            ParameterList.Add(new Parameter("CantRepair", CantRepair.ToString()));
            ParameterList.Add(new Parameter("NotSuspiciousCantRepair", NotSuspiciousCantRepair.ToString()));
            ParameterList.Add(new Parameter("DetectionsRep", DetectionsRep.ToString()));
            ParameterList.Add(new Parameter("DetectionsEngine", DetectionsEngine.ToString()));
            ParameterList.Add(new Parameter("Total", Total.ToString()));
            Send();
        }
    }
}
