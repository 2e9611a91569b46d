namespace Alvovio.Diag.Smr
{
        /// <summary>
        /// Kind of scan the engine runs; the numeric values 0 and 1 are fixed explicitly.
        /// </summary>
        public enum SmrType
        {
                /// <summary>
                /// Spyware Protection scan.
                /// </summary>
                Spe = 0,
                /// <summary>
                /// Loadpoint Analysis scan.
                /// </summary>
                Lpa = 1
        }

}
