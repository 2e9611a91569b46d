using Alvovio.Diag.Framework;

namespace Alvovio.Help.UI
{
    /// <summary>
    /// A dialog view model that also tells what its dialog achieved.
    /// </summary>
    public interface IWindowVMResult : IWindowViewModel
    {
        FinalResultType FinalResult { get; }
    }
}
