/*
 * Immutable event data for a newly added channel, holding its sensor id, global channel index and
 * samples per frame, all set once by the constructor.
 */
using System;

namespace EldaDex.API.EventArguments
{
    public class ChannelAddedEventArgs : EventArgs
    {
        public ChannelAddedEventArgs(int sensorId, int globalChannelIndex, int samplesPerFrame)
        {
            SensorId = sensorId;
            GlobalChannelIndex = globalChannelIndex;
            SamplesPerFrame = samplesPerFrame;
        }

        public int SensorId { get; }
        public int GlobalChannelIndex { get; }
        public int SamplesPerFrame { get; }
    }
}
