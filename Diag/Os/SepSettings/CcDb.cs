/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace Alvovio.Diag.Os.SepSettings
{
    public class CcDb
    { 
        public CcDb()
        {
        }
    }
}
