/*
 * Lists days as tabs and trials as items for the current project and subject, read through the
 * file system manager. ReloadTabs rebuilds the tab list and reselects the previously selected day
 * by name. Setting SelectedTab then triggers OnSelectedTabChanged, which rebuilds that day's trial
 * list. Both lists are filled by the same generic ReloadItems, which keeps items in the comparer's
 * order.
 */
using SolmeLix.Bridge;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.TabbedSelector.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Plot_and_Store.ViewModel.TabbedSelector
{
    class ShpfFileSelector : TabbedSelectorViewModel
    {
        private readonly NumericStringComparer _comparer;
        private readonly DelsysParameters _delsysParameters;
        private string _projectName;
        private string _subjectName;

        public ShpfFileSelector(DelsysParameters delsysParameters)
        {
            _comparer = new NumericStringComparer();
            _delsysParameters = delsysParameters;

            // Loads tabs for whatever project and subject are stored at construction.
            ReloadTabs(_delsysParameters.ProjectInfo.ProjectName, _delsysParameters.ProjectInfo.SubjectName);
        }

        public void ReloadTabs(string projectName, string subjectName)
        {
            _projectName = projectName;
            _subjectName = subjectName;
            var days = _delsysParameters.ProjectInfo.DelsysFileSystemManager.GetDays(_delsysParameters.ProjectInfo, _projectName, _subjectName);
            // Passing the old tab name lets the same day stay selected after a reload; if that day
            // no longer exists, SelectedTab becomes null.
            SelectedTab = ReloadItems((s1, s2) => _comparer.Compare(s1, s2, true), Tabs, days, SelectedTab?.Name, getNewTab, getTabName);

            TabViewModel getNewTab(string name) => new TabViewModel(name);
            string getTabName(TabViewModel tab) => tab.Name;
        }

        protected override void OnSelectedTabChanged(TabViewModel newSelectedTab)
        {
            // With no tab selected, the items are left as they are and no trials are read.
            if (newSelectedTab != null)
            {
                var trials = _delsysParameters.ProjectInfo.DelsysFileSystemManager.GetTrials(_delsysParameters.ProjectInfo, _projectName, _subjectName, newSelectedTab.Name);
                // Rebuilds the trial list in place inside the tab, so the tab object and its bound
                // Items collection are reused.
                SelectedItem = ReloadItems((s1, s2) => _comparer.Compare(s1, s2, false), newSelectedTab.Items, trials, SelectedItem?.Name, getNewItem, getItemName);

            }
            TabbedSelectorItemViewModel getNewItem(string name) => new TabbedSelectorItemViewModel(name);
            string getItemName(TabbedSelectorItemViewModel item) => item.Name;
        }

        /// <summary>
        /// Clears the collection and rebuilds it by insertion sort. Each name goes before the first
        /// existing item that compares greater, else at the end. If compareItems ranks "2" before
        /// "10", the input "10", "2", "1" becomes [1, 2, 10]. Equal names keep input order. Returns
        /// the last new item whose name equals oldSelectedItemName, or null if none matches or the
        /// name list is empty.
        /// </summary>
        private T ReloadItems<T>(Func<string, string, int> compareItems, System.Collections.ObjectModel.ObservableCollection<T> itemCollection, List<string> newItemNames, string oldSelectedItemName, Func<string, T> getNewItem, Func<T, string> getItemName)                   // lambdas
            where T : class
        {
            T newItemToSelect = null;
            itemCollection.Clear();
            foreach (var itemName in newItemNames)
            {
                var newItem = getNewItem(itemName);
                // Insert position; it ends at the index of the first larger item.
                int i = 0;                                              // track index of item in tabbed viewer
                bool add = false;

                foreach (var item in itemCollection)
                {
                    if (compareItems(itemName, getItemName(item)) < 0)          // tests if the tabset name is less than the current item name, looking for it to be added below the added tabset W/ lambda function
                    {
                        itemCollection.Insert(i, newItem);
                        add = true;
                        break;
                    }
                    i += 1;
                }
                if (add == false)
                {
                    itemCollection.Add(newItem);
                }
                // Matching by name, not by object, is needed because every item is newly created
                // on each reload.
                if (getItemName(newItem) == oldSelectedItemName)
                {
                    newItemToSelect = newItem;
                }
            }
            return newItemToSelect;
        }


    }
    class TabbedSelectorItemViewModel
    {
        public TabbedSelectorItemViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
    /// <summary>
    /// A day tab; its Items are refilled each time the tab becomes selected.
    /// </summary>
    class TabViewModel
    {
        public ObservableCollection<TabbedSelectorItemViewModel> Items { get; } = new ObservableCollection<TabbedSelectorItemViewModel>();
        public TabViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
