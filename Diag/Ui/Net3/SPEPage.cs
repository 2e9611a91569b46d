/*
 * Navigation page that, when constructed, creates an SPEViewModel once and shows its view as page
 * content.
 */
namespace Alvovio.Diag.Ui.Net3
{
  using Alvovio.Util;
  using Alvovio.Diag.Framework;

  //******* Navigation Page ************
  public class SpePage : NavBarPage
  {
    public const string Name = "PowerEraser_LT";
    SPE _Ui;

    public SpePage()
    {
      base.Name = Name;

      SPEViewModel vm = new SPEViewModel();
      PageContent = _Ui = vm.View;
    }
  }
}
