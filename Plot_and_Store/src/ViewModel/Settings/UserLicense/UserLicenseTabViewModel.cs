/*
 * Gathers license details from a license manager once, in the constructor, into read-only
 * properties for the settings tab. A command opens the license portal in an external process.
 */
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Utility;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Settings.UserLicense
{
    class UserLicenseTabViewModel : PropertyChangedBase, ISettingsTab
    {
        private readonly DelegateCommand _requestNavigateCommand;
        private DelsysLicenseManager _licenseManager;
        public DateTime ExpirationDate { get; }
        public string TimeLeft { get; }
        public string UserEmail { get; }
        public string LicenseText { get; }
        public string HardwareID { get; }
        public string LicenseSpringType { get; }
        public Visibility IsExpirationDataVisible { get; }
        public string TabName => "User License";

        public UserLicenseTabViewModel()
        {
            _licenseManager = new DelsysLicenseManager();
            ExpirationDate = _licenseManager.GetLicenseExpirationDate();
            // The remaining time is computed once, at construction, so it does not count down
            // while the tab is open.
            var diffDates = ExpirationDate - DateTime.Now;
            // Uses TimeSpan components: an expiry 3 days, 5 hours and 10 minutes ahead shows "3
            // Days, 5 Hours, 10 Minutes"; a past expiry gives negative numbers.
            TimeLeft = $"{diffDates.Days} Days, {diffDates.Hours} Hours, {diffDates.Minutes} Minutes";
            UserEmail = _licenseManager.GetUserEmail();

            LicenseText = _licenseManager.IsTrialLicense() ? "Trial License" : "Full License";
            HardwareID = _licenseManager.HardwareID;
            LicenseSpringType = _licenseManager.GetLicenseType();

            // Perpetual licenses hide the expiration fields, since they carry no end date.
            IsExpirationDataVisible = _licenseManager.IsPerpetualLicense() ? Visibility.Collapsed : Visibility.Visible;

            _requestNavigateCommand = new DelegateCommand(RequestNavigate);
        }

        public ICommand RequestNavigateCommand => _requestNavigateCommand;

        /// <summary>
        /// Hands the portal address to explorer, which opens it with the system's default handler.
        /// </summary>
        private void RequestNavigate(object commandParameter)
        {
            // calls for explorer with license portal URL
            Process.Start("explorer", @"https://users.licensespring.com/login");
        }
    }
}
