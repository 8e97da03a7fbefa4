/*
 * One dropdown menu entry with a fixed header, an optional tooltip and the command it runs, plus a
 * change-notifying flag for whether the menu stays open after a click.
 */
using System.Windows.Input;
using Plotter.ViewModel.Utility;

namespace Plotter.ViewModel.DropdownMenu
{
    class DropdownMenuItemViewModel : PropertyChangedBase
    {
        private bool _staysOpenOnClick;

        public DropdownMenuItemViewModel(string header, ICommand command)
        {
            Header = header;
            Command = command;
            // New items close the menu on click unless the flag is set later.
            StaysOpenOnClick = false;
        }

        public DropdownMenuItemViewModel(string header, string toolTip, ICommand command) : this(header, command)
        {
            ToolTip = toolTip;
        }

        public string Header { get; }
        public string ToolTip { get; }
        public bool StaysOpenOnClick
        {
            get { return _staysOpenOnClick; }
            set { SetProperty(ref _staysOpenOnClick, value); }
        }
        public ICommand Command { get; private set; }


        /// <summary>
        /// Nulls the command so the item stops referencing it;
        /// DropdownMenuViewModel.ClearReferences calls this for each item.
        /// </summary>
        public void ClearReferences()
        {
            Command = null;
        }
    }
}
