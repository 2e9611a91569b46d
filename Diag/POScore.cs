using System;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag
{
    /// <summary>
    /// A product's proactive-service score as the scan left it in the report: one SdVarClass row
    /// per product, read back by the home page widgets.
    /// </summary>
    [Serializable]
    public class POScore : DbVarClass<POScore>
    {
        protected override string Dll { get { return "Alvovio.exe"; } }

        public string ProductShortName { get; set; }
        public double Score { get; set; }
        public StatusType Status { get; set; }

        /// <summary>
        /// A score that was worked out is Valid (the writers also call it Completed, ok); the
        /// readers show the number only for Calculated/Exact, which are the same state.
        /// </summary>
        public enum StatusType
        {
            None = 0,
            NotCalculatedYet = None,
            Unknown = None,
            Valid,
            Completed = Valid,
            Calculated = Valid,
            Exact = Valid,
            NoScore,
            ok,
        }
    }
}
