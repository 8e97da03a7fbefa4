// Stand-in for the device SDK: raised when a stream has ended.
using System;

namespace SolmeLix.Events
{
    /// <summary>
    /// Raised once a stream ends, by Stop() or at the end of a timed or replayed run.
    /// </summary>
    public class CollectionCompleteEvent : EventArgs
    {
    }
}
