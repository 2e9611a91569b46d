using System;
using System.Windows.Input;

namespace Alvovio.Diag.Ui
{
    /// <summary>
    /// A command that runs the given action; it can always run unless a canExecute test is given.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action<object> _Execute;
        readonly Predicate<object> _CanExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute == null || _CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _Execute(parameter);
        }
    }
}
