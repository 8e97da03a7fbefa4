// Stand-in for the DelsysWPFToolkit library (a small working replacement of the called members).
using System;
using System.Windows.Input;

namespace DelsysWPFToolkit.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _executeAction;
        private readonly Func<object, bool> _canExecuteAction;

        public DelegateCommand(Action<object> executeAction) : this(executeAction, (_) => true)
        {}

        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecuteAction)
        {
            _executeAction = executeAction;
            _canExecuteAction = canExecuteAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecuteAction != null ? _canExecuteAction(parameter) : true;
        }

        public void Execute(object parameter)
        {
            _executeAction(parameter);
        }

        public void InvokeCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
