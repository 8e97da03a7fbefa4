// Stand-in for the online licence service (accounts with e-mail and password, trials, expiry dates, hardware ids).
// The service can't be had: this stand-in holds no licence for any machine and refuses every login and trial.
using System;

namespace LicenseService
{
    /// <summary>
    /// Client of the licence service. Every request is refused; no licence is ever issued.
    /// </summary>
    public class LicenseServiceClient
    {
        public const string NO_SERVICE_MESSAGE = "The licence service is not available: no licence can be issued.";

        /// <summary>
        /// The id the service ties a licence to: this machine's name.
        /// </summary>
        public string HardwareId => Environment.MachineName;

        /// <summary>
        /// Returns the licence held for <paramref name="hardwareId"/>, or null: there is none.
        /// </summary>
        public License GetLicense(string hardwareId)
        {
            return null;
        }

        /// <summary>
        /// Logs in with an account; always refused.
        /// </summary>
        public License Login(string email, string password, string hardwareId)
        {
            throw new LicenseServiceException("Login refused. " + NO_SERVICE_MESSAGE);
        }

        /// <summary>
        /// Starts a trial for an e-mail address; always refused.
        /// </summary>
        public License StartTrial(string email, string hardwareId)
        {
            throw new LicenseServiceException("Trial refused. " + NO_SERVICE_MESSAGE);
        }
    }
}
