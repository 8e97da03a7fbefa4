/*
 * Lets a configuration view read and change one sensor's configuration: it offers the sources and
 * their option view models, the channels, and save, clear, restore and apply-to-all, and reports
 * changes through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.Service.Interfaces
{
    /// <summary>
    /// Connects one sensor's configuration model to the configuration views.
    /// </summary>
    internal interface IConfigurationService : INotifyPropertyChanged
    {
        event EventHandler<ApplyConfigurationToAllEventArgs> ApplyConfigurationToAll;

        bool CanSaveConfiguration { get; }

        ICollection<SensorChannelViewModel> Channels { get; }

        ICollection<ConfigurationSource> ConfigurationSources { get; }

        /// <summary>
        /// ConfigurationViewModel sets this to true before building its rows and to false before
        /// saving or restoring, since while it is false a source change is saved at once.
        /// </summary>
        bool ConfigurationViewIsOpen { get; set; }

        IParsedSampleModeModel CurrentMode { get; }

        ConfigurationSource DefaultConfigurationSource { get; }

        bool DoAutocompleteConfigurations { get; set; }

        void ApplyToAll(int sensorType);

        void ClearConfiguration();

        void ConfigureToSavedMode();

        /// <summary>
        /// CloseConfiguration passes true here only when CanSaveConfiguration holds; otherwise it
        /// calls ConfigureToSavedMode instead.
        /// </summary>
        void SaveConfiguration(bool shouldNotifyUpdate = false);

        ConfigurationSource GetSelectedConfigurationSource();

        ICollection<ConfigurationOptionViewModel> SetSelectedConfigurationSource(ConfigurationSource configurationSource);

        void SetSelectedMode(IParsedSampleModeModel mode, bool resetSelectedValues);
    }
}
