/*
 * Adapts delegates to ICommand so a view can bind commands. Execute forwards the parameter to the
 * stored action, CanExecute consults the optional predicate, and callers call
 * InvokeCanExecuteChanged to make bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace Plotter.ViewModel.Utility
{
    /**
     * New class so that I don't have to maintain extra commands just for canExecute
     */
    class DelegateCommand : ICommand
    {
        private readonly Action<object> _executeAction;
        private readonly Func<object, bool> _canExecuteAction;

        /// <summary>
        /// With no predicate given, execution is always allowed.
        /// </summary>
        public DelegateCommand(Action<object> executeAction) : this(executeAction, (_) => true)
        {}

        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecuteAction)
        {
            _executeAction = executeAction;
            _canExecuteAction = canExecuteAction;
        }

        public void Execute(object parameter)
        {
            _executeAction(parameter);
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate passed to the two-argument constructor also counts as always
            // executable.
            return _canExecuteAction != null ? _canExecuteAction(parameter) : true;
        }

        public event EventHandler CanExecuteChanged;

        public void InvokeCanExecuteChanged()
        {
            if (CanExecuteChanged != null) { CanExecuteChanged(this, EventArgs.Empty); }
        }
    }
}
