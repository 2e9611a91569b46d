/*
 * Navigation page that records its most recently constructed instance in the static Current, and
 * on construction or any later Update call shows the view of a new LoadPointExViewModel.
 */
namespace Alvovio.Diag.Ui.Net3
{
  using System.Windows;
  using System.Windows.Controls;
  using Smr;
  using Alvovio.Diag.Framework;
  using Alvovio.Help;
  using Alvovio.Util;
  //******* Navigation Page ************
  public class LpaPage : NavBarPage
  {
    public const string Name = "LoadPoint_LT";
    LoadPointEx _Ui;

    internal static LpaPage Current { get; private set; }

    public LpaPage()
    {
      base.Name = Name;
      Current = this;

      Update();
    }

    internal void Update()
    {
      LoadPointExViewModel vm = new LoadPointExViewModel();
      PageContent = _Ui = vm.View;
    }
  }
}
