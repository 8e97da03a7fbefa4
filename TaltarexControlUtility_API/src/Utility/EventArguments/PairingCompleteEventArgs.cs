/*
 * Immutable event data that reports whether a pairing attempt succeeded, fixed at construction.
 */
using System;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    class PairingCompleteEventArgs : EventArgs
    {
        public PairingCompleteEventArgs(bool wasSuccess)
        {
            WasSuccess = wasSuccess;
        }

        public bool WasSuccess { get; }
    }
}
