using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// One paired sensor: its bridge, its configuration parsed from the bridge's sample modes, and
    /// whether it is selected.
    /// </summary>
    internal class TaltarexRfSensorModel : PropertyChangedBase, ITaltarexRfSensorModel
    {
        /// <summary>
        /// Maize sensors report pipe-separated mode strings.
        /// </summary>
        internal const int MAIZE_SENSOR_TYPE = 29;

        private ITCUSensorBridge _sensorData;
        private bool _isSelected;

        public TaltarexRfSensorModel(ITCUSensorBridge sensorData)
        {
            _sensorData = sensorData;
            ModeParsingService parsingService = sensorData.SensorType == MAIZE_SENSOR_TYPE
                ? new MaizeModeParsingService(sensorData)
                : new ModeParsingService(sensorData);
            Configuration = parsingService.ConfigurationModel;
            ConfigurationService = new ConfigurationService(this, Configuration);
        }

        public int SensorId => _sensorData.SensorId;

        public int SensorType => _sensorData.SensorType;

        public string FirmwareVersion => _sensorData.FirmwareVersion;

        public int PowerOnCount => _sensorData.PowerOnCount;

        public int PowerOnTimeSeconds => _sensorData.PowerOnTimeSeconds;

        public IConfigurationService ConfigurationService { get; }

        public IConfigurationModel Configuration { get; }

        /// <summary>
        /// Joining or leaving the selection updates the shared selected-sensors list and the sensor's bridge.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    _sensorData.IsSelected = value;
                    if (_isSelected)
                    {
                        Singleton.ApplicationState.SelectedSensors.Add(this);
                    }
                    else
                    {
                        Singleton.ApplicationState.SelectedSensors.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// A re-paired sensor brings a new bridge; the configuration re-applies its saved mode to it,
        /// and the views hear of the new number.
        /// </summary>
        public ITCUSensorBridge SensorData
        {
            get => _sensorData;
            set
            {
                _sensorData = value;
                _sensorData.IsSelected = _isSelected;
                Configuration.SensorData = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A removed sensor leaves the selection.
        /// </summary>
        public void CleanUpForRemoval()
        {
            IsSelected = false;
        }

        /// <summary>
        /// Tells the views that the saved configuration changed.
        /// </summary>
        public void HandleConfigurationUpdating()
        {
            RaisePropertyChanged(nameof(Configuration));
        }
    }
}
