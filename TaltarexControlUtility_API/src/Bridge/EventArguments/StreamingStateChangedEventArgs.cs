/*
 * Carries whether streaming is now on, for StreamingStateChanged.
 */
using System;

namespace TaltarexControlUtility_API.Bridge.EventArguments
{
    public class StreamingStateChangedEventArgs : EventArgs
    {
        public StreamingStateChangedEventArgs(bool isStreaming)
        {
            IsStreaming = isStreaming;
        }

        public bool IsStreaming { get; }
    }
}
