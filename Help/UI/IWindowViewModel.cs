namespace Alvovio.Help.UI {
    public interface IWindowViewModel {
        // The semantics of this function is exactly as the same as the function Window.ShowDialog,
        // but this method is UI-framework indepdent.
        // The implementation of this method should have these two lines:
        // var window = new MyDialog{ DataContext = this };
        // return window.ShowDialog();
        // It needs to be in a different class than your dialog to avoid potential compilation problem.
        // When trying to compile WPF markup view snippet into normal code, the compiler made code that references
        // MyDialog waiting to be compiled. But MyDialog may depend on this IFoo interface and becomes a
        // chicken-and-egg problem.
        bool? ShowDialog();
    }
}
