using System.Collections.Generic;
using System.ComponentModel;

namespace TaltarexControlUtility_API.Bridge
{
    /// <summary>
    /// One paired sensor as the program hands it to the sensor control utility; raises PropertyChanged
    /// "Channels" when a new mode changes its channels.
    /// </summary>
    public interface ITCUSensorBridge : INotifyPropertyChanged
    {
        int SensorId { get; }

        int SensorNumber { get; }

        int SensorType { get; }

        /// <summary>
        /// "major-minor".
        /// </summary>
        string FirmwareVersion { get; }

        ICollection<string> SampleModes { get; }

        string SelectedSampleMode { get; set; }

        int SelectedSampleModeNumber { get; }

        int Bandwidth { get; }

        ICollection<ITCUSensorChannelBridge> Channels { get; }

        /// <summary>
        /// Whether the user chose the sensor for the next stream.
        /// </summary>
        bool IsSelected { get; set; }

        int PowerOnCount { get; }

        int PowerOnTimeSeconds { get; }
    }
}
