using System;
using LicenseService;
using Plot_and_Store.View;

namespace Plot_and_Store.Utility
{
    /// <summary>
    /// The application's client of the online licence service: reads the licence held for this
    /// machine, logs in, starts trials, and warns when the licence is about to expire. Without a
    /// valid licence the check fails and the application shows the login window.
    /// </summary>
    internal class DelsysLicenseManager
    {
        /// <summary>
        /// A licence expiring within this many days shows a warning at start-up.
        /// </summary>
        private const int EXPIRATION_WARNING_DAYS = 14;

        private readonly LicenseServiceClient _licenseService = new LicenseServiceClient();
        private License _license;

        public DelsysLicenseManager()
        {
            _license = _licenseService.GetLicense(HardwareID);
        }

        /// <summary>
        /// The id the licence is tied to, as the service reports it.
        /// </summary>
        public string HardwareID => _licenseService.HardwareId;

        /// <summary>
        /// True only with a licence that is perpetual or not yet expired.
        /// </summary>
        public bool CheckLicense()
        {
            return _license != null && (_license.IsPerpetual || _license.ExpirationDate > DateTime.Now);
        }

        /// <summary>
        /// Returns a warning window when a valid, expiring licence has at most
        /// EXPIRATION_WARNING_DAYS days left; otherwise null.
        /// </summary>
        public LicenseWarningWindow ShowLicenseWarningPopUp()
        {
            if (!CheckLicense() || _license.IsPerpetual) return null;
            int daysRemaining = (_license.ExpirationDate - DateTime.Now).Days;
            return daysRemaining <= EXPIRATION_WARNING_DAYS ? new LicenseWarningWindow(daysRemaining, _license.IsTrial) : null;
        }

        /// <summary>
        /// Logs in with an account; on a refusal the service's reason is in
        /// <paramref name="errorMessage"/>.
        /// </summary>
        public bool Login(string email, string password, out string errorMessage)
        {
            return Request(() => _licenseService.Login(email, password, HardwareID), out errorMessage);
        }

        /// <summary>
        /// Starts a trial for an e-mail address; on a refusal the service's reason is in
        /// <paramref name="errorMessage"/>.
        /// </summary>
        public bool StartTrial(string email, out string errorMessage)
        {
            return Request(() => _licenseService.StartTrial(email, HardwareID), out errorMessage);
        }

        public DateTime GetLicenseExpirationDate() => _license?.ExpirationDate ?? DateTime.MinValue;

        public string GetUserEmail() => _license?.UserEmail;

        public bool IsTrialLicense() => _license?.IsTrial ?? false;

        public string GetLicenseType() => _license?.LicenseType;

        public bool IsPerpetualLicense() => _license?.IsPerpetual ?? false;

        private bool Request(Func<License> request, out string errorMessage)
        {
            try
            {
                _license = request();
            }
            catch (LicenseServiceException e)
            {
                errorMessage = e.Message;
                return false;
            }
            errorMessage = CheckLicense() ? null : "The licence has expired.";
            return errorMessage == null;
        }
    }
}
