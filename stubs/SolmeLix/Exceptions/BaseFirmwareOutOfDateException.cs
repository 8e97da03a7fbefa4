// Stand-in for the device SDK: thrown when the base station firmware is too old.
using System;

namespace SolmeLix.Exceptions
{
    /// <summary>
    /// The base station firmware is older than the SDK supports.
    /// </summary>
    public class BaseFirmwareOutOfDateException : Exception
    {
        public BaseFirmwareOutOfDateException(string message) : base(message)
        {
        }
    }
}
