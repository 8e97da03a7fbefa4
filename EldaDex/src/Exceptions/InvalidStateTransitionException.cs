using System;

namespace EldaDex.Exceptions
{
    /// <summary>
    /// Thrown when an object is asked to enter the state it is already in.
    /// </summary>
    public class InvalidStateTransitionException : Exception
    {
        public InvalidStateTransitionException(string message) : base(message)
        {
        }
    }
}
