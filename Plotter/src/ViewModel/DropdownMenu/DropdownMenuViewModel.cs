/*
 * Wraps the caller's observable item list by reference, not as a copy; ClearReferences walks that
 * list and has each item release its command.
 */
using System.Collections.ObjectModel;

namespace Plotter.ViewModel.DropdownMenu
{
    class DropdownMenuViewModel
    {
        public DropdownMenuViewModel(ObservableCollection<DropdownMenuItemViewModel> items)
        {
            Items = items;
        }

        public ObservableCollection<DropdownMenuItemViewModel> Items { get; }

        public void ClearReferences()
        {
            foreach (var dmivm in Items)
            {
                dmivm.ClearReferences();
            }
        }
    }
}
