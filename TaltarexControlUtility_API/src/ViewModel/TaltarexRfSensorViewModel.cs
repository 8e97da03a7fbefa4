using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Converters;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.ViewModel
{
    /// <summary>
    /// One sensor in the sensor list: its number, type, firmware, selection and configuration.
    /// </summary>
    internal class TaltarexRfSensorViewModel : PropertyChangedBase
    {
        private readonly ITaltarexRfSensorModel _model;
        private readonly DelegateCommand _configureCommand;

        public TaltarexRfSensorViewModel(ITaltarexRfSensorModel model)
        {
            _model = model;
            Configuration = new ConfigurationViewModel(model);
            _configureCommand = new DelegateCommand(OnConfigure, CanConfigure);
            ShowInformationCommand = new DelegateCommand(OnShowInformation);
            model.Configuration.PropertyChanged += OnConfigurationPropertyChanged;
            model.PropertyChanged += OnModelPropertyChanged;
        }

        public ConfigurationViewModel Configuration { get; }

        public ICommand ConfigureCommand => _configureCommand;

        /// <summary>
        /// Opens the sensor information window, owned by the window given as the parameter.
        /// </summary>
        public ICommand ShowInformationCommand { get; }

        public int Bandwidth => _model.Configuration.Bandwidth;

        /// <summary>
        /// Sensors are selected only while the utility is idle.
        /// </summary>
        public bool CanSelect => Singleton.ApplicationState.State == ApplicationState.IDLE;

        public bool IsSelected
        {
            get => _model.IsSelected;
            set
            {
                _model.IsSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The display names of the sensor's sources, as ConfigurationSourceConverter gives them.
        /// </summary>
        public IEnumerable<string> ConfigurationTypes => _model.ConfigurationService.ConfigurationSources.Select(source => ConfigurationSourceConverter.ToString(source));

        /// <summary>
        /// Choosing another source while the configuration view is closed saves its mode at once.
        /// </summary>
        public string SelectedConfigurationType
        {
            get => ConfigurationSourceConverter.ToString(_model.ConfigurationService.GetSelectedConfigurationSource());
            set
            {
                foreach (ConfigurationSource source in _model.ConfigurationService.ConfigurationSources)
                {
                    if (ConfigurationSourceConverter.ToString(source) == value)
                    {
                        Configuration.SetConfigurationSource(source);
                        break;
                    }
                }
                RaisePropertyChanged();
            }
        }

        public string ImagePath => SensorTypeToImagePathConverter.GetImagePath(_model.SensorType);

        public string SensorType => SensorTypeStringConverter.GetTypeString(_model.SensorType);

        public string FirmwareVersion => _model.FirmwareVersion;

        public string SensorNumber => _model.SensorData.SensorNumber.ToString();

        internal int SensorId => _model.SensorId;

        /// <summary>
        /// A sensor is configured only while the utility is idle.
        /// </summary>
        public bool CanConfigure(object obj)
        {
            return Singleton.ApplicationState.State == ApplicationState.IDLE;
        }

        /// <summary>
        /// Moves to CONFIGURING and hands the configuration to the program to show.
        /// </summary>
        private void OnConfigure(object obj)
        {
            Singleton.ApplicationState.State = ApplicationState.CONFIGURING;
            Configuration.OpenConfiguration();
            Singleton.TCUBridge.OpenConfiguration(Configuration);
        }

        /// <summary>
        /// Called on the UI thread after each application state change, so Configure requeries.
        /// </summary>
        internal void OnApplicationStateChanged()
        {
            _configureCommand.InvokeCanExecuteChanged();
        }

        private void OnShowInformation(object obj)
        {
            new SensorInformationWindowViewModel(_model).Show(obj as Window);
        }

        private void OnConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConfigurationModel.Bandwidth))
            {
                RaisePropertyChanged(nameof(Bandwidth));
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITaltarexRfSensorModel.Configuration))
            {
                RaisePropertyChanged(nameof(SelectedConfigurationType));
            }
            else if (e.PropertyName == nameof(ITaltarexRfSensorModel.SensorData))
            {
                RaisePropertyChanged(nameof(SensorNumber));
                RaisePropertyChanged(nameof(SensorType));
                RaisePropertyChanged(nameof(ImagePath));
                RaisePropertyChanged(nameof(FirmwareVersion));
            }
        }
    }
}
