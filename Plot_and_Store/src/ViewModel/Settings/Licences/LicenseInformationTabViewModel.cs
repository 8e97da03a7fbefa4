using System.Collections.ObjectModel;
using System.Linq;
using DelsysWPFToolkit.BaseClasses;

namespace Plot_and_Store.ViewModel.Settings.Licences
{
    /// <summary>
    /// Shows this program's own license (with the name of the executing application in the title)
    /// and the licenses for the external items used in the application outside of the .NET Framework.
    /// </summary>
    internal class LicenseInformationTabViewModel : PropertyChangedBase, ISettingsTab
    {
        private LicenseInformation _selectedLicense;

        /// <summary>
        /// Filled by the caller after construction; the view model never adds licenses itself.
        /// </summary>
        public ObservableCollection<LicenseInformation> Licences { get; } = new ObservableCollection<LicenseInformation>();

        public LicenseInformationTabViewModel(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; }

        public LicenseInformation SelectedLicense
        {
            // With nothing selected yet, the first license is shown, or null when the list is
            // empty.
            get => _selectedLicense ?? Licences.FirstOrDefault();
            // Setting null falls back to the first license again on the next read.
            set => SetProperty(ref _selectedLicense, value);
        }

        public string TabName => "Open Source Licenses";
    }
}
