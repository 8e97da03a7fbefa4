using System;
using System.Threading.Tasks;
using TaltarexControlUtility_API.Bridge.EventArguments;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;
using TaltarexControlUtility_API.ViewModel.Pairing;

namespace TaltarexControlUtility_API.Bridge
{
    /// <summary>
    /// What the sensor control utility needs from the program that owns the base station.
    /// </summary>
    public interface ITCUBridge
    {
        event EventHandler RecoveryScanInitiated;
        event EventHandler<SensorScanCompletedEventArgs> SensorScanCompleted;
        event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;

        /// <summary>
        /// Shows the pairing popup and returns the sensor number the user chose.
        /// </summary>
        Task<int> GetNextSensorNumber(PairingViewModel pairingViewModel);

        bool PowerSensorsOff();

        Task ScanAsync();

        Task CancelPairAsync();

        Task<ITCUSensorBridge> PairAsync(int sensorNumber);

        Task ShowErrorMessage(ErrorMessageViewModel errorMessage);

        /// <summary>
        /// Shows a sensor's configuration view until it raises ConfigurationViewClosed.
        /// </summary>
        void OpenConfiguration(IConfigurationViewModel configurationViewModel);
    }
}
