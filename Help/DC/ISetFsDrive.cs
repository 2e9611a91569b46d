/*
 * Declares a one-method contract that hands an FsDrive to an implementer.
 */
using Alvovio.Diag.Tables;

namespace Alvovio.Help.DC
{
    public interface ISetFsDrive
    {
        void Set(FsDrive fsDrive);
    }
}
