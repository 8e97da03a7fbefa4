using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// The configuration view of one sensor: its option rows, its channels, and save, clear, exit
    /// and apply-to-all.
    /// </summary>
    internal class ConfigurationViewModel : PropertyChangedBase, IConfigurationViewModel
    {
        /// <summary>
        /// Options are laid out three to a row; rows after the first can be collapsed.
        /// </summary>
        private const int OPTIONS_PER_ROW = 3;

        private readonly ITaltarexRfSensorModel _model;
        private readonly IConfigurationService _configurationService;
        private ICollection<ConfigurationOptionRowViewModel> _configurationOptionRows;
        private SensorChannelGroupViewModel _channelGroup;

        public event EventHandler ConfigurationViewClosed;

        public ConfigurationViewModel(ITaltarexRfSensorModel model)
        {
            _model = model;
            _configurationService = model.ConfigurationService;
            _configurationService.PropertyChanged += OnConfigurationServicePropertyChanged;
        }

        public bool CanSaveConfiguration => _configurationService.CanSaveConfiguration;

        public SensorChannelGroupViewModel ChannelGroup
        {
            get => _channelGroup;
            private set => SetProperty(ref _channelGroup, value);
        }

        public ICollection<ConfigurationOptionRowViewModel> ConfigurationOptionRows
        {
            get => _configurationOptionRows;
            private set => SetProperty(ref _configurationOptionRows, value);
        }

        public void ApplyToAll()
        {
            _configurationService.ApplyToAll(_model.SensorType);
        }

        /// <summary>
        /// Clears what may be cleared and rebuilds the rows from the selections that remain.
        /// </summary>
        public void ClearConfiguration()
        {
            _configurationService.ClearConfiguration();
            SetConfigurationSource(_configurationService.GetSelectedConfigurationSource());
        }

        /// <summary>
        /// Does nothing once closed, so the Unloaded handler after Save or Exit changes nothing.
        /// Saving needs complete, valid selections; otherwise the saved mode is restored.
        /// </summary>
        public void CloseConfiguration(bool bSave)
        {
            if (!_configurationService.ConfigurationViewIsOpen)
            {
                return;
            }
            bool canSave = bSave && CanSaveConfiguration;
            _configurationService.ConfigurationViewIsOpen = false;
            Singleton.ApplicationState.State = ApplicationState.IDLE;
            if (canSave)
            {
                _configurationService.SaveConfiguration(true);
            }
            else
            {
                _configurationService.ConfigureToSavedMode();
            }
            ConfigurationViewClosed?.Invoke(this, EventArgs.Empty);
        }

        public void SaveExitConfiguration()
        {
            CloseConfiguration(true);
        }

        /// <summary>
        /// Opens the view on the selected source with the sensor's channels.
        /// </summary>
        internal void OpenConfiguration()
        {
            _configurationService.ConfigurationViewIsOpen = true;
            SetConfigurationSource(_configurationService.GetSelectedConfigurationSource());
            ChannelGroup = new SensorChannelGroupViewModel(_configurationService.Channels);
        }

        /// <summary>
        /// While the view is closed the service saves the new source at once.
        /// </summary>
        internal void SetConfigurationSource(ConfigurationSource source)
        {
            List<ConfigurationOptionViewModel> options = _configurationService.SetSelectedConfigurationSource(source).ToList();
            var rows = new List<ConfigurationOptionRowViewModel>();
            for (int i = 0; i < options.Count; i += OPTIONS_PER_ROW)
            {
                var rowOptions = new ConfigurationOptionViewModel[OPTIONS_PER_ROW];
                options.Skip(i).Take(OPTIONS_PER_ROW).ToList().CopyTo(rowOptions);
                rows.Add(new ConfigurationOptionRowViewModel(rowOptions, i > 0));
            }
            ConfigurationOptionRows = rows;
            RaisePropertyChanged(nameof(CanSaveConfiguration));
        }

        private void OnConfigurationServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConfigurationService.CanSaveConfiguration))
            {
                RaisePropertyChanged(nameof(CanSaveConfiguration));
            }
            else if (e.PropertyName == nameof(IConfigurationService.Channels) && _configurationService.ConfigurationViewIsOpen)
            {
                ChannelGroup = new SensorChannelGroupViewModel(_configurationService.Channels);
            }
        }
    }
}
