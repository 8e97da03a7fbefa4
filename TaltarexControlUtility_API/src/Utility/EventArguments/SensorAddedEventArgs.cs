/*
 * Carries the view model of one newly added sensor to handlers of a sensor-added event.
 */
using System;
using TaltarexControlUtility_API.ViewModel;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    internal class SensorAddedEventArgs : EventArgs
    {
        public SensorAddedEventArgs(TaltarexRfSensorViewModel sensorViewModel)
        {
            SensorViewModel = sensorViewModel;
        }

        public TaltarexRfSensorViewModel SensorViewModel { get; }
    }
}
