/*
 * View model for the SPE view. It creates the SPE menu button at order 4 with a selected and a
 * gray icon, and it hooks load and unload handlers whose bodies are empty.
 */
namespace Alvovio.Diag.Ui.Net3
{
    public class SPEViewModel : UserControlViewModel<SPE>
    {
        public SPEViewModel()
        {
            // The new button is not stored here; its constructor receives this view model as its
            // owner.
            new MenuButton(this, 4, AppUi.Button.SPE, "/Alvovio;component/Images/Reports_reflective_24.png", "/Alvovio;component/Images/Reports_reflective_24_gray.png");
            Loaded += SPEViewModel_Loaded;
            Unloaded += SPEViewModel_Unloaded;
        }

        private void SPEViewModel_Unloaded(object sender, object eventArgs)
        {
        }

        private void SPEViewModel_Loaded(object sender, object eventArgs)
        {
        }
    }
}
