using System;
using System.Windows.Input;

namespace MicroMvvm
{
    /// <summary>
    /// A command that runs an action while canExecute allows it. WPF asks CanExecute again
    /// whenever CommandManager.InvalidateRequerySuggested() is called.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action _Execute;
        readonly Func<bool> _CanExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _CanExecute();

        public void Execute(object parameter) => _Execute();
    }
}
