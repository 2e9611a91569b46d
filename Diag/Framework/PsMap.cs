/*
 * Pairs a name with an SdView and holds no logic of its own.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public class PsMap
    {
        #region public properties
        public string Name { get; set; }
        public SdView View { get; set; }
        #endregion
    }
}
