// Stand-in for the online licence service: the licence record it would return (it never returns one).
using System;

namespace LicenseService
{
    /// <summary>
    /// A licence as the service reports it.
    /// </summary>
    public class License
    {
        public string UserEmail { get; set; }

        public DateTime ExpirationDate { get; set; }

        public bool IsTrial { get; set; }

        public bool IsPerpetual { get; set; }

        public string LicenseType { get; set; }
    }
}
