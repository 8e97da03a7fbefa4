/*
 * Event data carrying the sensor bridge that a pairing event refers to, set once in the
 * constructor.
 */
using System;
using TaltarexControlUtility_API.Bridge;

namespace EldaDex.TCU.EventArguments
{
    public class SensorPairedEventArgs : EventArgs
    {
        public SensorPairedEventArgs(ITCUSensorBridge sensor)
        {
            Sensor = sensor;
        }

        public ITCUSensorBridge Sensor { get; }
    }
}
