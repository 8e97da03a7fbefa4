/*
 * Reports a change in the sensor list, with view models for added sensors but only the ids of
 * removed ones.
 */
using System;
using System.Collections.Generic;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.ViewModel;

namespace TaltarexControlUtility_API.Utility.EventArguments
{
    internal class SensorsAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Reads each removed model's SensorId once here, so handlers get a fixed id list; the
        /// added collection is stored as given.
        /// </summary>
        public SensorsAddedEventArgs(ICollection<TaltarexRfSensorViewModel> addedSensorViewModels, ICollection<ITaltarexRfSensorModel> removedSensorModels)
        {
            var removedSensorIds = new List<int>();
            foreach (ITaltarexRfSensorModel sensorModel in removedSensorModels)
            {
                removedSensorIds.Add(sensorModel.SensorId);
            }

            AddedSensorViewModels = addedSensorViewModels;
            RemovedSensorIds = removedSensorIds;
        }

        public ICollection<TaltarexRfSensorViewModel> AddedSensorViewModels { get; }

        public ICollection<int> RemovedSensorIds { get; }
    }
}
