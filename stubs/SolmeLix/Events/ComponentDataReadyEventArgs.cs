// Stand-in for the device SDK: one streamed frame of data.
using System;
using SolmeLix.Transforms;

namespace SolmeLix.Events
{
    /// <summary>
    /// One entry per channel of the streamed sensors, in sensor order then channel order.
    /// </summary>
    public class ComponentDataReadyEventArgs : EventArgs
    {
        public ComponentDataReadyEventArgs(TransformData[] data)
        {
            Data = data;
        }

        public TransformData[] Data { get; }
    }
}
