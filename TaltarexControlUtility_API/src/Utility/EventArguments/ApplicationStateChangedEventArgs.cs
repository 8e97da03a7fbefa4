/*
 * Carries whether the application has become idle; only code in this assembly can construct it.
 */
using System;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    public class ApplicationStateChangedEventArgs : EventArgs
    {
        internal ApplicationStateChangedEventArgs(bool isIdle)
        {
            IsIdle = isIdle;
        }

        public bool IsIdle { get; }
    }
}
