using DelsysWPFToolkit.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// The sensors selected for streaming. Raises PropertyChanged "Sensors" when a sensor joins or
    /// leaves, or when a selected sensor's bandwidth changes.
    /// </summary>
    internal class SelectedSensorsModel : PropertyChangedBase
    {
        private readonly List<ITaltarexRfSensorModel> _sensors = new List<ITaltarexRfSensorModel>();

        public IEnumerable<ITaltarexRfSensorModel> Sensors => _sensors;

        /// <summary>
        /// The selection is valid while its sensors' bandwidths fit in the base station's slots.
        /// </summary>
        public bool IsValid => _sensors.Sum(sensor => sensor.Configuration.Bandwidth) <= Singleton.NumberOfSlots;

        public void Add(ITaltarexRfSensorModel sensor)
        {
            _sensors.Add(sensor);
            RaisePropertyChanged(nameof(Sensors));
        }

        public void Remove(ITaltarexRfSensorModel sensor)
        {
            _sensors.Remove(sensor);
            RaisePropertyChanged(nameof(Sensors));
        }

        public void UpdateSelectedBandwidth()
        {
            RaisePropertyChanged(nameof(Sensors));
        }
    }
}
