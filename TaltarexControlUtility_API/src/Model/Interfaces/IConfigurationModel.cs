/*
 * Describes the per-sensor configuration state that the mode parsing services build and the
 * configuration service edits: the parsed modes and options grouped by source, the mode saved on
 * the sensor and the mode currently being chosen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// A sensor's parsed modes and options, with its saved and selected modes.
    /// </summary>
    internal interface IConfigurationModel : INotifyPropertyChanged
    {
        /// <summary>
        /// SelectedSensorsModel.IsValid sums this over the selected sensors and compares the total
        /// with Singleton.NumberOfSlots.
        /// </summary>
        int Bandwidth { get; }

        ICollection<ITCUSensorChannelBridge> Channels { get; }

        IDictionary<ConfigurationSource, ICollection<IConfigurationOptionModel>> ConfigurationData { get; }

        ICollection<ConfigurationSource> ConfigurationTypes { get; }

        IDictionary<ConfigurationSource, ICollection<IParsedSampleModeModel>> ParsedSampleModes { get; }

        IParsedSampleModeModel SavedMode { get; }

        IParsedSampleModeModel SelectedMode { get; }

        int SelectedModeNumber { get; }

        ITCUSensorBridge SensorData { set; }

        void ResetSelectedValues();

        void SaveSelectedMode();

        void SetSelectedMode(IParsedSampleModeModel mode, bool isSensorSelected);
    }
}
