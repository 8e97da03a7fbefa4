/*
 * Immutable event data that carries a sampling mode together with the sensor id it came from and a
 * sensor type, all fixed once by the constructor.
 */
using System;

using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    class ApplyConfigurationToAllEventArgs : EventArgs
    {
        public ApplyConfigurationToAllEventArgs(int sourceSensorId, int sensorType, IParsedSampleModeModel mode)
        {
            Mode = mode;
            SensorType = sensorType;
            SourceSensorId = sourceSensorId;
        }

        public IParsedSampleModeModel Mode { get; }
        public int SensorType { get; }
        public int SourceSensorId { get; }
    }
}
