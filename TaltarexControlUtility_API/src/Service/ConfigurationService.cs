/*
 * Drives the configuration view for one sensor: it exposes the option models of the selected
 * configuration source, maps the user's selections to exactly one parsed sample mode, and saves
 * that mode through the configuration model. GetViewModels builds the option view models and
 * replaces the ConfigurationOptionService that owns selection and blocking. That service's change
 * event and the selected sensors' Sensors change are relayed as a change of CanSaveConfiguration,
 * and the model's Channels change is relayed as Channels. Reading CanSaveConfiguration while the
 * view is open moves the selected mode to match the selections. Until GetViewModels first runs
 * there is no option service, so autocomplete reads false.
 */
using DelsysWPFToolkit.BaseClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.Service
{
    internal class ConfigurationService : PropertyChangedBase, IConfigurationService
    {
        private const bool DO_AUTOCOMPLETE = false;

        /// <summary>
        /// Replaced on every GetViewModels call and null before the first one, so the autocomplete
        /// property and ClearConfiguration do nothing to selections until then.
        /// </summary>
        private IConfigurationOptionService _optionService;

        /// <summary>
        /// Key into ConfigurationData and ParsedSampleModes; every option and mode lookup in this
        /// class goes through it.
        /// </summary>
        private ConfigurationSource _selectedConfigurationSource;

        private readonly IApplicationStateModel _applicationState;
        private readonly IConfigurationModel _configurationModel;
        private readonly ITaltarexRfSensorModel _sensorModel;

        /// <summary>
        /// Holds the channel view models built by the last read of Channels, so SaveConfiguration
        /// saves exactly those instances.
        /// </summary>
        private ICollection<SensorChannelViewModel> _channels;

        public event EventHandler<ApplyConfigurationToAllEventArgs> ApplyConfigurationToAll;

        /// <summary>
        /// Resets the model's selected values and starts from the source of the currently selected
        /// mode.
        /// </summary>
        public ConfigurationService(ITaltarexRfSensorModel sensorModel, IConfigurationModel configurationModel)
        {
            _applicationState = Singleton.ApplicationState;
            _applicationState.SelectedSensors.PropertyChanged += OnSelectedSensorsPropertyChanged;

            _sensorModel = sensorModel;
            _configurationModel = configurationModel;
            _configurationModel.PropertyChanged += OnConfigurationModelPropertyChanged;
            _configurationModel.ResetSelectedValues();

            _selectedConfigurationSource = _configurationModel.SelectedMode.SourceValue;
        }

        /// <summary>
        /// This getter has a side effect. While the view is open, it sets the selected mode to the
        /// mode matching the selections, or to the saved mode when the selections are incomplete.
        /// GetSelectedMode can throw when no mode or several modes match.
        /// </summary>
        public bool CanSaveConfiguration
        {
            get
            {
                bool canSave = true;
                foreach (var optionModel in ConfigurationOptionModels)
                {
                    if (optionModel.IsVisible && optionModel.SelectedValue == null)
                    {
                        canSave = false;
                        break;
                    }
                }

                if (ConfigurationViewIsOpen)
                {
                    var mode = canSave ? GetSelectedMode() : _configurationModel.SavedMode;
                    SetSelectedMode(mode, false);
                }

                if (_sensorModel.IsSelected)
                {
                    return _applicationState.SelectedSensors.IsValid && canSave;
                }
                return canSave;
            }
        }

        /// <summary>
        /// Each read builds fresh view models and replaces _channels, so edits made on view models
        /// from an earlier read are not saved by SaveConfiguration.
        /// </summary>
        public ICollection<SensorChannelViewModel> Channels
        {
            get
            {
                _channels = new List<SensorChannelViewModel>();
                foreach (var channel in _configurationModel.Channels)
                {
                    _channels.Add(new SensorChannelViewModel(channel));
                }
                return _channels;
            }
        }

        public ICollection<ConfigurationSource> ConfigurationSources => _configurationModel.ConfigurationData.Keys;

        public bool ConfigurationViewIsOpen { get; set; }

        public IParsedSampleModeModel CurrentMode => _configurationModel.SelectedMode;

        public ConfigurationSource DefaultConfigurationSource => _configurationModel.SavedMode.SourceValue;

        /// <summary>
        /// Reads false and ignores writes until GetViewModels has created the option service.
        /// </summary>
        public bool DoAutocompleteConfigurations
        {
            get
            {
                if (_optionService == null)
                {
                    return false;
                }
                return _optionService.DoAutocompleteConfigurations;
            }
            set
            {
                if (_optionService != null)
                {
                    _optionService.DoAutocompleteConfigurations = value;
                }
            }
        }

        /// <summary>
        /// Indexing the dictionary throws if the selected source has no entry.
        /// </summary>
        private ICollection<IConfigurationOptionModel> ConfigurationOptionModels => _configurationModel.ConfigurationData[_selectedConfigurationSource];

        /// <summary>
        /// Saves first, so the event carries the mode just saved for this sensor.
        /// </summary>
        public void ApplyToAll(int sensorType)
        {
            SaveConfiguration();
            ApplyConfigurationToAll?.Invoke(this, new ApplyConfigurationToAllEventArgs(_sensorModel.SensorId, sensorType, _configurationModel.SelectedMode)); 
        }

        public void ClearConfiguration()
        {
            _optionService?.ClearSelected();
            // After clearing, falls back to the saved mode without resetting the model's selected
            // values.
            SetSelectedMode(_configurationModel.SavedMode, false);

            RaisePropertyChanged(nameof(CanSaveConfiguration));
        }

        /// <summary>
        /// Only acts while the application is idle; in any other state the call has no effect.
        /// </summary>
        public void ConfigureToSavedMode()
        {
            if (_applicationState.State == ApplicationState.IDLE)
            {
                SetSelectedMode(_configurationModel.SavedMode, true);
            }
        }

        /// <summary>
        /// Saves the selected mode, then each channel view model from the last read of Channels; if
        /// Channels was never read, only the mode is saved.
        /// </summary>
        public void SaveConfiguration(bool shouldNotifyUpdate = false)
        {
            _configurationModel.SaveSelectedMode();
            foreach (SensorChannelViewModel channel in _channels ?? new List<SensorChannelViewModel>(0))
            {
                channel.SaveChanges();
            }

            if (shouldNotifyUpdate)
            {
                _sensorModel.HandleConfigurationUpdating();
            }
        }

        public ConfigurationSource GetSelectedConfigurationSource()
        {
            return _selectedConfigurationSource;
        }

        /// <summary>
        /// With the view closed, the change takes effect at once. The matching mode is selected, or
        /// the default mode when a visible option lacks a value. The model's values are then reset
        /// and the configuration is saved with a sensor notification. With the view open, only the
        /// source changes, and the mode follows later through CanSaveConfiguration. Either way a
        /// new option service and new view models are built.
        /// </summary>
        public ICollection<ConfigurationOptionViewModel> SetSelectedConfigurationSource(ConfigurationSource configurationSource)
        {
            _selectedConfigurationSource = configurationSource;

            bool canSave = true;
            foreach (var optionModel in ConfigurationOptionModels)
            {
                if (optionModel.IsVisible && optionModel.SelectedValue == null)
                {
                    canSave = false;
                    break;
                }
            }

            if (!ConfigurationViewIsOpen)
            {
                var mode = canSave ? GetSelectedMode() : GetDefaultMode();
                SetSelectedMode(mode, true);
                SaveConfiguration(true);
            }

            return GetViewModels();
        }

        /// <summary>
        /// A null mode is always passed on; otherwise nothing happens when the mode string equals
        /// the current one, so values are reset only on an actual change.
        /// </summary>
        public void SetSelectedMode(IParsedSampleModeModel mode, bool resetSelectedValues)
        {
            if (mode == null || !mode.ModeString.Equals(_configurationModel.SelectedMode.ModeString))
            {
                _configurationModel.SetSelectedMode(mode, _sensorModel.IsSelected);
                if (resetSelectedValues)
                {
                    _configurationModel.ResetSelectedValues();
                }
            }
        }

        /// <summary>
        /// For one sensor type on the EMG source, a fixed mode string is preferred. Otherwise, or
        /// if that string is absent, the first parsed mode is used, and First throws when the list
        /// is empty.
        /// </summary>
        private IParsedSampleModeModel GetDefaultMode()
        {
            if (_sensorModel.SensorType == TaltarexRfSensorModel.MAIZE_SENSOR_TYPE && _selectedConfigurationSource == ConfigurationSource.EMG)
            {
                foreach (var modeModel in _configurationModel.ParsedSampleModes[_selectedConfigurationSource])
                {
                    if (modeModel.ModeString.Equals("16ch, 1000Hz, 17bit, local EC, RLD off, G=1, 20-500Hz, sinc"))
                    {
                        return modeModel;
                    }
                }
            }

            return _configurationModel.ParsedSampleModes[_selectedConfigurationSource].First();
        }

        /// <summary>
        /// Narrows the candidate modes one visible option at a time, keeping modes whose
        /// configuration for that option equals the selected value. Every visible option must have
        /// a value selected. Matching no mode or more than one mode throws, with any candidates
        /// listed in the message.
        /// </summary>
        private IParsedSampleModeModel GetSelectedMode()
        {
            var modeModels = _configurationModel.ParsedSampleModes[_selectedConfigurationSource];
            // Worked case: if a source has 12 modes and the first visible option's value matches 3
            // of them, only those 3 are tested against the next visible option, and so on until
            // the options run out.
            foreach (var optionModel in ConfigurationOptionModels)
            {
                var configs = new List<IParsedSampleModeModel>();
                // Hidden options leave the candidate list unchanged, so their selections play no
                // part in choosing a mode.
                if (optionModel.IsVisible)
                {
                    foreach (var modeModel in modeModels)
                    {
                        foreach (var (key, value) in modeModel.Configurations)
                        {
                            if (key == optionModel.Option && value == optionModel.SelectedValue.Value)
                            {
                                configs.Add(modeModel);
                            }
                        }
                    }
                    modeModels = configs;
                }
            }

            if (modeModels.Count != 1)
            {
                string modeModelsString = string.Format("{0} modes found for given configuration.",
                    modeModels.Count);
                if (modeModels.Count > 0)
                {
                    modeModelsString += "\r\nModes:";
                    foreach (var modeModel in modeModels)
                    {
                        modeModelsString += "\r\n" + modeModel.ModeString;
                    }
                }
                throw new Exception(modeModelsString);
            }

            return modeModels.First();
        }

        /// <summary>
        /// The option service is built from all option models, hidden ones included, but only
        /// visible options get view models. Every view model shares that one service, so selections
        /// and blocks span the whole source.
        /// </summary>
        private ICollection<ConfigurationOptionViewModel> GetViewModels()
        {
            List<ConfigurationOptionViewModel> viewModels = new List<ConfigurationOptionViewModel>();

            var optionService = new ConfigurationOptionService(ConfigurationOptionModels, DoAutocompleteConfigurations);
            optionService.SelectedValueChanged += OnConfigurationOptionServiceSelectedValueChanged;

            foreach (var optionModel in ConfigurationOptionModels)
            {
                // viewModels will be binded to ItemsSource.
                // Have to double check that every option is displayable.
                if (optionModel.IsVisible)
                {
                    var values = new List<ConfigurationValueViewModel>();
                    foreach (var valueModel in optionModel.Values)
                    {
                        values.Add(new ConfigurationValueViewModel(valueModel));
                    }

                    viewModels.Add(new ConfigurationOptionViewModel(optionModel, values, optionService));
                }
            }
            // Replaces the previous service, so autocomplete and clearing now act on this source's
            // options.
            _optionService = optionService;
            return viewModels;
        }

        /// <summary>
        /// Only the Channels change is forwarded, under the same name, so bindings read Channels
        /// again and get fresh view models.
        /// </summary>
        private void OnConfigurationModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Channels))
            {
                RaisePropertyChanged(e.PropertyName);
            }
        }

        private void OnConfigurationOptionServiceSelectedValueChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(CanSaveConfiguration));
        }

        /// <summary>
        /// A change in the selected sensor set can change whether saving is allowed, since
        /// CanSaveConfiguration checks that set's validity for a selected sensor.
        /// </summary>
        private void OnSelectedSensorsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Sensors")
            {
                RaisePropertyChanged(nameof(CanSaveConfiguration));
            }
        }
    }
}
