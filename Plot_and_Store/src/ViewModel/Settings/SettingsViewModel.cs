/*
 * Builds the settings overlay as a list of tabs kept in a fixed type order, plus a selected tab
 * and a close command. The constructor fills a license tab with four library notices. It then adds
 * that tab and a user license tab through InsertTabInOrder, which places each tab by its type's
 * index in _tabOrderPriority. CloseSettingsCommand raises CloseRequested so the overlay host can
 * react.
 */
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using Plot_and_Store.ViewModel.Settings.Licences;
using Plot_and_Store.ViewModel.Settings.UserLicense;
using Plot_and_Store.ViewModel.Settings.TaltarexSystems;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Settings
{
    internal class SettingsViewModel : PropertyChangedBase, IOverlayContent
    {
        public event EventHandler CloseRequested;

        private readonly DelegateCommand _closeSettingsCommand;
        /// <summary>
        /// Stays null until a tab is assigned, and SelectedTab falls back to the first tab
        /// meanwhile.
        /// </summary>
        ISettingsTab _selectedTab;

        //defines the order in which tabs should be added
        private readonly Type[] _tabOrderPriority = new Type[] { typeof(TaltarexSystemTabViewModel), typeof(UserLicenseTabViewModel), typeof(LicenseInformationTabViewModel) };

        public ObservableCollection<ISettingsTab> Tabs { get; } = new ObservableCollection<ISettingsTab>();

        public SettingsViewModel()
        {
            _closeSettingsCommand = new DelegateCommand(OnCloseSettings);

            var licenceTab = new LicenseInformationTabViewModel("Taltarex Discover");

            licenceTab.Licences.Add(new LicenseInformation("Stateless", Resources.StatelessLicenseText));
            licenceTab.Licences.Add(new LicenseInformation("Math.NET", Resources.MathNETLicenseText));
            licenceTab.Licences.Add(new LicenseInformation("Plugin.BLE", Resources.PluginBLELicenseText));
            licenceTab.Licences.Add(new LicenseInformation("CoreCompat", Resources.CoreCompatLicenseText));

            // The call order here does not decide placement: InsertTabInOrder sorts by type, so
            // the license tab still ends up after the user license tab.
            InsertTabInOrder(licenceTab);

            var userLicenseTab = new UserLicenseTabViewModel();
            InsertTabInOrder(userLicenseTab);
        }

        public ICommand CloseSettingsCommand => _closeSettingsCommand;

        public ISettingsTab SelectedTab
        {
            // The fallback is not stored, so assigning null shows the first tab again.
            get { return _selectedTab ?? Tabs.FirstOrDefault(); }
            set
            {
                SetProperty(ref _selectedTab, value);
            }
        }

        public void InsertTabInOrder(ISettingsTab tab)
        {
            int priority = GetPriority(tab.GetType());

            // A type missing from _tabOrderPriority gets -1 and is never added to Tabs.
            if (priority != -1)
            {
                int i = 0;
                // Stops at the first tab of equal or higher priority, so a repeat type goes before
                // its twin. Example: with [UserLicense(1), LicenseInformation(2)], a TaltarexSystem
                // tab (0) lands at index 0.
                for (; Tabs.Count > i && GetPriority(Tabs[i].GetType()) < priority; i++) { }

                Tabs.Insert(i, tab);
            }
        }

        private int GetPriority(Type type)
        {
            // IndexOf compares exact types, so a subclass of a listed tab gets -1.
            return Array.IndexOf(_tabOrderPriority, type);
        }

        private void OnCloseSettings(object obj)
        {
            // With no subscribers, this call does nothing.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
