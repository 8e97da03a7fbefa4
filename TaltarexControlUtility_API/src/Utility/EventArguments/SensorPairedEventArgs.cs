/*
 * Carries the number of the sensor that finished pairing to event handlers.
 */
using System;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    internal class SensorPairedEventArgs : EventArgs
    {
        public SensorPairedEventArgs(int sensorNumber)
        {
            SensorNumber = sensorNumber;
        }

        public int SensorNumber { get; }
    }
}
