// Stand-in for the online licence service: the refusal it reports.
using System;

namespace LicenseService
{
    /// <summary>
    /// Raised when the service refuses a request; the message says why.
    /// </summary>
    public class LicenseServiceException : Exception
    {
        public LicenseServiceException(string message) : base(message)
        {
        }
    }
}
