using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolmeLix.Components.TaltarexRf;
using EldaDex.TCU.MetaData.Model;
using TaltarexControlUtility_API.Bridge;

namespace EldaDex.TCU
{
    /// <summary>
    /// A paired sensor of the RF pipeline as the TCU shows it. A new sample mode rebuilds the
    /// channels and raises PropertyChanged "Channels".
    /// </summary>
    public class TCUSensorBridge : ITCUSensorBridge
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal TCUSensorBridge(SensorTaltarexRf component)
        {
            Component = component;
            Channels = GetChannels();
        }

        internal SensorTaltarexRf Component { get; }

        /// <summary>
        /// Set when the user chooses the sensor for the next stream.
        /// </summary>
        public bool IsSelected { get; set; }

        public int SensorId => Component.Properties.Sid;

        public int SensorNumber => Component.PairNumber;

        public int SensorType => Component.Properties.Type;

        public string FirmwareVersion => Component.Properties.Fw;

        public ICollection<string> SampleModes => Component.Configuration.SampleModes;

        /// <summary>
        /// Setting the current mode again keeps the channels and the names given to them.
        /// </summary>
        public string SelectedSampleMode
        {
            get => Component.Configuration.ModeString;
            set
            {
                if (value == SelectedSampleMode || !Component.SetSampleMode(value)) return;
                Channels = GetChannels();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Channels)));
            }
        }

        public int SelectedSampleModeNumber => Component.Configuration.SampleMode;

        public int Bandwidth => Component.Configuration.Bandwidth;

        public ICollection<ITCUSensorChannelBridge> Channels { get; private set; }

        public int PowerOnCount => Component.Properties.PowerOnCount;

        public int PowerOnTimeSeconds => Component.Properties.PowerOnTimeSeconds;

        /// <summary>
        /// The sensor's name, mode and channel names as the metadata file keeps them.
        /// </summary>
        internal SensorMetaDataModel GetMetaData()
        {
            return new SensorMetaDataModel(SensorId)
            {
                Name = Component.FriendlyName,
                ModeNumber = SelectedSampleModeNumber,
                Channels = Channels.Cast<TCUSensorChannelBridge>()
                    .Select(channel => new ChannelMetaDataModel { DefaultName = channel.DefaultName, Name = channel.Name }).ToList()
            };
        }

        /// <summary>
        /// Applies a saved mode, then the saved names of the channels that mode still has.
        /// </summary>
        internal void SetMetaData(SensorMetaDataModel metaData)
        {
            Component.FriendlyName = metaData.Name;
            if (Component.SetSampleMode(metaData.ModeNumber)) Channels = GetChannels();
            foreach (TCUSensorChannelBridge channel in Channels)
            {
                channel.Name = metaData.Channels.FirstOrDefault(saved => saved.DefaultName == channel.DefaultName)?.Name ?? channel.Name;
            }
        }

        private ICollection<ITCUSensorChannelBridge> GetChannels()
        {
            return Component.TaltarexChannels.Select(channel => (ITCUSensorChannelBridge)new TCUSensorChannelBridge(channel)).ToList();
        }
    }
}
