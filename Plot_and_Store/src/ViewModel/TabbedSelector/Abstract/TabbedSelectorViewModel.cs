/*
 * Base for a two-level selector: a list of tabs, each with its own items, plus the chosen tab and
 * item. Selecting a tab clears both the single and multiple item selections. It then calls
 * OnSelectedTabChanged, so a subclass can load that tab's items and set a new selection.
 */
using DelsysWPFToolkit.BaseClasses;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Plot_and_Store.ViewModel.TabbedSelector.Abstract
{
    abstract class TabbedSelectorViewModel : PropertyChangedBase
    {
        private TabbedSelectorItemViewModel _selectedItem;
        private TabViewModel _selectedTab;

        public ObservableCollection<TabViewModel> Tabs { get; } = new ObservableCollection<TabViewModel>();
        public TabbedSelectorItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }
        /// <summary>
        /// Bound list of several chosen items, kept alongside the single SelectedItem.
        /// </summary>
        public List<TabbedSelectorItemViewModel> SelectedItems
        {
            get => _selectedItems;                 // stores a list 
            set => SetProperty(ref _selectedItems, value);
        }
        private List<TabbedSelectorItemViewModel> _selectedItems = new List<TabbedSelectorItemViewModel>();         // clear list when new tab is selected
        public TabViewModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                // The reset and the hook below run on every assignment, even if the same tab is
                // assigned again.
                SetProperty(ref _selectedTab, value);
                SelectedItem = null;
                // Cleared in place, so the list instance stays the same and no property change is
                // raised for it.
                SelectedItems.Clear();
                OnSelectedTabChanged(SelectedTab);
            }
        }

        protected abstract void OnSelectedTabChanged(TabViewModel newSelectedTab);
    }
}
