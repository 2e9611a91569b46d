/*
 * Exposes a settable, untyped DataContext object for views to bind to.
 */
namespace Alvovio.Diag.Ui
{
   public interface IDataContext
   {
      object DataContext { get; set; }
   }
}
