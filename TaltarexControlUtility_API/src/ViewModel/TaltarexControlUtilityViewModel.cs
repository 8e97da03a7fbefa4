using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;

namespace TaltarexControlUtility_API.ViewModel
{
    /// <summary>
    /// The sensor list: scan, pair and power-off commands, the paired sensors and their selection.
    /// </summary>
    internal class TaltarexControlUtilityViewModel : PropertyChangedBase
    {
        private readonly ISolmeLixService _solmeLixService;
        private readonly IApplicationStateModel _applicationState;
        private readonly ObservableCollection<TaltarexRfSensorViewModel> _taltarexRfSensors = new ObservableCollection<TaltarexRfSensorViewModel>();
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _pairCommand;
        private readonly DelegateCommand _powerOffCommand;
        private TaltarexRfSensorViewModel _mouseOverSensor;
        private int _sensorListColumns = 1;

        /// <summary>
        /// Also makes the SDK bridge available through Singleton.SDKBridge.
        /// </summary>
        public TaltarexControlUtilityViewModel(ISolmeLixService solmeLixService, IApplicationStateModel applicationState)
        {
            _solmeLixService = solmeLixService;
            _applicationState = applicationState;
            SensorListOverlay = new SensorListOverlayViewModel(applicationState);

            _scanCommand = new DelegateCommand(OnScan, (_) => State == ApplicationState.IDLE);
            _pairCommand = new DelegateCommand(OnPair, (_) => State == ApplicationState.IDLE || State == ApplicationState.PAIRING);
            _powerOffCommand = new DelegateCommand(OnPowerOff, (_) => State == ApplicationState.IDLE);

            _solmeLixService.RecoveryScanInitiated += SensorListOverlay.OnRecoveryScanInitiated;
            _solmeLixService.SensorPaired += SensorListOverlay.OnSensorPaired;
            _solmeLixService.SensorPairInitiated += SensorListOverlay.OnSensorPairInitiated;
            _solmeLixService.SensorAdded += (sender, e) => _taltarexRfSensors.Add(e.SensorViewModel);
            _solmeLixService.SensorsAdded += OnSensorsAdded;
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;

            Singleton.SDKBridge = new TaltarexControlUtilitySDKBridge(this);
        }

        public ICommand ScanCommand => _scanCommand;

        /// <summary>
        /// Starts pairing, or stops it while pairing. The sensor number is asked for in the pairing
        /// popup, so a command parameter is not used.
        /// </summary>
        public ICommand PairCommand => _pairCommand;

        /// <summary>
        /// Powers off every paired sensor; allowed when scanning is.
        /// </summary>
        public ICommand PowerOffCommand => _powerOffCommand;

        public SensorListOverlayViewModel SensorListOverlay { get; }

        public ApplicationState State => _applicationState.State;

        public IEnumerable<TaltarexRfSensorViewModel> TaltarexRfSensors => _taltarexRfSensors;

        /// <summary>
        /// The sensor under the mouse, highlighted in the list and the bandwidth ruler.
        /// </summary>
        public TaltarexRfSensorViewModel MouseOverSensor
        {
            get => _mouseOverSensor;
            private set => SetProperty(ref _mouseOverSensor, value);
        }

        public int SensorListColumns
        {
            get => _sensorListColumns;
            set => SetProperty(ref _sensorListColumns, value);
        }

        public void OnSensorMouseOver(TaltarexRfSensorViewModel sensor)
        {
            MouseOverSensor = sensor;
        }

        /// <summary>
        /// A click toggles the sensor's selection where selecting is allowed.
        /// </summary>
        public void OnSensorClicked(TaltarexRfSensorViewModel sensor)
        {
            if (sensor != null && sensor.CanSelect)
            {
                sensor.IsSelected = !sensor.IsSelected;
            }
        }

        /// <summary>
        /// Selects every sensor, or deselects them all when all are selected already.
        /// </summary>
        public void OnSelectAllCheckboxClicked()
        {
            bool isSelected = !_taltarexRfSensors.All(sensor => sensor.IsSelected);
            foreach (TaltarexRfSensorViewModel sensor in _taltarexRfSensors.Where(sensor => sensor.CanSelect))
            {
                sensor.IsSelected = isSelected;
            }
        }

        private void OnScan(object obj)
        {
            _ = _solmeLixService.ScanAsync();
        }

        private void OnPair(object obj)
        {
            if (State == ApplicationState.PAIRING)
            {
                _solmeLixService.StopPairing();
            }
            else
            {
                _solmeLixService.Pair();
            }
        }

        private void OnPowerOff(object obj)
        {
            _solmeLixService.PowerSensorsOff();
        }

        /// <summary>
        /// The state also changes on worker threads (streaming starts and stops there), so the
        /// bound buttons are told to requery their commands on the UI thread.
        /// </summary>
        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IApplicationStateModel.State))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    RaisePropertyChanged(nameof(State));
                    _scanCommand.InvokeCanExecuteChanged();
                    _pairCommand.InvokeCanExecuteChanged();
                    _powerOffCommand.InvokeCanExecuteChanged();
                    foreach (TaltarexRfSensorViewModel sensor in _taltarexRfSensors)
                    {
                        sensor.OnApplicationStateChanged();
                    }
                });
            }
        }

        private void OnSensorsAdded(object sender, SensorsAddedEventArgs e)
        {
            foreach (TaltarexRfSensorViewModel sensor in _taltarexRfSensors.Where(sensor => e.RemovedSensorIds.Contains(sensor.SensorId)).ToList())
            {
                _taltarexRfSensors.Remove(sensor);
            }
            foreach (TaltarexRfSensorViewModel sensor in e.AddedSensorViewModels)
            {
                _taltarexRfSensors.Add(sensor);
            }
        }
    }
}
