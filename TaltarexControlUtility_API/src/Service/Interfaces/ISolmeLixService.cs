/*
 * Drives the radio side of the utility: scanning, pairing, powering off, and events that tell the
 * sensor list and its overlay about each step.
 */
using System;
using System.Threading.Tasks;
using TaltarexControlUtility_API.Utility.EventArguments;

namespace TaltarexControlUtility_API.Service.Interfaces
{
    /// <summary>
    /// Scanning, pairing and the list of paired sensors.
    /// </summary>
    internal interface ISolmeLixService
    {
        event EventHandler RecoveryScanInitiated;

        event EventHandler<SensorAddedEventArgs> SensorAdded;

        /// <summary>
        /// Handlers remove the sensors whose IDs are listed as removed before adding the new ones.
        /// </summary>
        event EventHandler<SensorsAddedEventArgs> SensorsAdded;

        event EventHandler<SensorPairedEventArgs> SensorPaired;

        event EventHandler<SensorPairInitiatedEventArgs> SensorPairInitiated;

        int NumSlots { get; }

        void Pair();

        bool PowerSensorsOff();

        Task ScanAsync();

        void StopPairing();
    }
}
