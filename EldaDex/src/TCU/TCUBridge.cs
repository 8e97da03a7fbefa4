using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Bridge;
using SolmeLix.Components.TaltarexRf;
using EldaDex.API;
using EldaDex.TCU.Configuration;
using EldaDex.TCU.MetaData.File;
using EldaDex.TCU.MetaData.Model;
using EldaDex.TCU.PopupView;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Bridge.EventArguments;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;
using TaltarexControlUtility_API.ViewModel.Pairing;

namespace EldaDex.TCU
{
    /// <summary>
    /// Connects the Taltarex Control Utility to the RF pipeline: scanning, pairing, selecting the
    /// chosen sensors before a stream and keeping their names and modes in the sensor metadata file.
    /// </summary>
    public class TCUBridge : ITCUBridge
    {
        private const string SENSOR_METADATA_FILE_NAME = "SensorMetaData.bin";

        private readonly RfPipelineController _rfPipelineController;
        private readonly DelsysParameters _delsysParameters;
        private readonly ConfigurationManager _configurationManager = new PopupWindowConfiguration();
        private readonly List<TCUSensorBridge> _sensors = new List<TCUSensorBridge>();
        private bool _isStreaming;

        public event EventHandler RecoveryScanInitiated;
        public event EventHandler<SensorScanCompletedEventArgs> SensorScanCompleted;
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;

        internal TCUBridge(RfPipelineController rfPipelineController, DelsysParameters delsysParameters)
        {
            _rfPipelineController = rfPipelineController;
            _delsysParameters = delsysParameters;
        }

        /// <summary>
        /// Shows an error message popup; set by the host application.
        /// </summary>
        public Func<ErrorMessageViewModel, PopupViewManager<ErrorMessageViewModel>> GetNewErrorMessageManagerInstance { get; set; }

        /// <summary>
        /// Shows a pairing popup; set by the host application.
        /// </summary>
        public Func<PairingViewModel, PopupViewManager<PairingViewModel>> GetNewPairingManagerInstance { get; set; }

        public IEnumerable<ITCUSensorBridge> Sensors => _sensors;

        /// <summary>
        /// Every assignment raises StreamingStateChanged.
        /// </summary>
        public bool IsStreaming
        {
            get => _isStreaming;
            set
            {
                _isStreaming = value;
                StreamingStateChanged?.Invoke(this, new StreamingStateChangedEventArgs(value));
            }
        }

        private string MetaDataFilePath => Path.Combine(_delsysParameters.ProjectInfo.AppDataDirectory, SENSOR_METADATA_FILE_NAME);

        /// <summary>
        /// Sensors the scan no longer lists are removed, new ones are added with their saved names and
        /// modes.
        /// </summary>
        internal void OnComponentScanComplete(object sender, EventArgs e)
        {
            var components = _rfPipelineController.DelsysPipeline.TaltarexRfManager.Components;
            var removedSensors = _sensors.Where(sensor => !components.Contains(sensor.Component)).ToList();
            var addedSensors = components.Where(component => !_sensors.Any(sensor => sensor.Component == component))
                .Select(GetNewSensor).ToList();

            _sensors.RemoveAll(removedSensors.Contains);
            _sensors.AddRange(addedSensors);
            SensorScanCompleted?.Invoke(this, new SensorScanCompletedEventArgs(false, addedSensors, removedSensors));
        }

        /// <summary>
        /// A failed scan is tried once more; if that fails too, all sensors must be paired again.
        /// </summary>
        public async Task ScanAsync()
        {
            if (await _rfPipelineController.ScanAsync()) return;

            RecoveryScanInitiated?.Invoke(this, EventArgs.Empty);
            if (await _rfPipelineController.ScanAsync()) return;

            var removedSensors = _sensors.ToList();
            _sensors.Clear();
            SensorScanCompleted?.Invoke(this, new SensorScanCompletedEventArgs(true, new List<ITCUSensorBridge>(), removedSensors));
        }

        public async Task<int> GetNextSensorNumber(PairingViewModel pairingViewModel)
        {
            var popup = GetNewPairingManagerInstance(pairingViewModel);
            var sensorNumber = await pairingViewModel.SensorNumber;
            popup.Close();
            return sensorNumber;
        }

        /// <summary>
        /// Returns the newly paired sensor, or null when pairing failed or was cancelled.
        /// </summary>
        public async Task<ITCUSensorBridge> PairAsync(int sensorNumber)
        {
            if (!await _rfPipelineController.PairAsync(sensorNumber)) return null;

            var component = _rfPipelineController.DelsysPipeline.TaltarexRfManager.Components.Last(c => c.PairNumber == sensorNumber);
            var sensor = GetNewSensor(component);
            _sensors.RemoveAll(s => s.SensorId == sensor.SensorId);
            _sensors.Add(sensor);
            return sensor;
        }

        public Task CancelPairAsync()
        {
            return _rfPipelineController.CancelPairAsync();
        }

        /// <summary>
        /// True only when every sensor powered off.
        /// </summary>
        public bool PowerSensorsOff()
        {
            var result = true;
            foreach (var sensor in _sensors)
            {
                result &= sensor.Component.PowerOff();
            }
            return result;
        }

        /// <summary>
        /// Waits until the user has closed the message.
        /// </summary>
        public async Task ShowErrorMessage(ErrorMessageViewModel errorMessage)
        {
            var popup = GetNewErrorMessageManagerInstance(errorMessage);
            while (errorMessage.IsOpen)
            {
                await Task.Delay(100);
            }
            popup.Close();
        }

        public void OpenConfiguration(IConfigurationViewModel configurationViewModel)
        {
            _configurationManager.OpenConfiguration(configurationViewModel);
        }

        /// <summary>
        /// Selects the sensors the user chose on the pipeline and saves every sensor's name and mode.
        /// </summary>
        internal async Task SelectComponents()
        {
            var rfManager = _rfPipelineController.DelsysPipeline.TaltarexRfManager;
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                await rfManager.SelectComponentAsync(sensor.Component);
            }

            using var file = new FileStream(MetaDataFilePath, FileMode.Create);
            new SensorMetaDataFilev1().Write(file, _sensors.Select(sensor => sensor.GetMetaData()));
        }

        /// <summary>
        /// Gives the configured channels of the selected sensors the names the user entered.
        /// </summary>
        internal void SetComponentChannelNamesFromUserInput()
        {
            foreach (var sensor in _sensors.Where(s => s.IsSelected))
            {
                foreach (var channel in sensor.Component.TaltarexChannels)
                {
                    var tcuChannel = sensor.Channels.Cast<TCUSensorChannelBridge>().FirstOrDefault(c => c.InternalName == channel.InternalName);
                    if (tcuChannel != null) channel.Name = tcuChannel.Name;
                }
            }
        }

        private TCUSensorBridge GetNewSensor(SensorTaltarexRf component)
        {
            var sensor = new TCUSensorBridge(component);
            var metaData = ReadMetaData().FirstOrDefault(saved => saved.SensorId == sensor.SensorId);
            if (metaData != null) sensor.SetMetaData(metaData);
            return sensor;
        }

        private IList<SensorMetaDataModel> ReadMetaData()
        {
            if (!File.Exists(MetaDataFilePath)) return new List<SensorMetaDataModel>();
            using var file = new FileStream(MetaDataFilePath, FileMode.Open);
            return new SensorMetaDataFilev1().Read(file);
        }
    }
}
