using System.ComponentModel;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Service.Interfaces;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// One paired sensor with its configuration; raises PropertyChanged "Configuration" when a new
    /// configuration has been saved.
    /// </summary>
    internal interface ITaltarexRfSensorModel : INotifyPropertyChanged
    {
        int SensorId { get; }

        int SensorType { get; }

        string FirmwareVersion { get; }

        bool IsSelected { get; set; }

        IConfigurationService ConfigurationService { get; }

        IConfigurationModel Configuration { get; }

        ITCUSensorBridge SensorData { get; set; }

        int PowerOnCount { get; }

        int PowerOnTimeSeconds { get; }

        void CleanUpForRemoval();

        void HandleConfigurationUpdating();
    }
}
