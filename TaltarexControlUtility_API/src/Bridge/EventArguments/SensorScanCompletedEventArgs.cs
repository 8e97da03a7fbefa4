/*
 * Carries a scan's outcome: whether every sensor must be paired again, and which sensors appeared
 * or disappeared.
 */
using System;
using System.Collections.Generic;

namespace TaltarexControlUtility_API.Bridge.EventArguments
{
    public class SensorScanCompletedEventArgs : EventArgs
    {
        public SensorScanCompletedEventArgs(bool mustRepairAllSensors, IEnumerable<ITCUSensorBridge> addedSensors, IEnumerable<ITCUSensorBridge> removedSensors)
        {
            MustRepairAllSensors = mustRepairAllSensors;
            // Both sequences are kept as passed, so handlers enumerate what the raiser gave.
            AddedSensors = addedSensors;
            RemovedSensors = removedSensors;
        }

        public bool MustRepairAllSensors { get; }

        public IEnumerable<ITCUSensorBridge> AddedSensors { get; }

        public IEnumerable<ITCUSensorBridge> RemovedSensors { get; }
    }
}
