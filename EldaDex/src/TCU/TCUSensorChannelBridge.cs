using SolmeLix.Channels.Taltarex;
using TaltarexControlUtility_API.Bridge;

namespace EldaDex.TCU
{
    /// <summary>
    /// One channel of a paired sensor as the TCU shows it. The name and active flag the user sets
    /// stay here until the stream is configured.
    /// </summary>
    public class TCUSensorChannelBridge : ITCUSensorChannelBridge
    {
        internal TCUSensorChannelBridge(ChannelTaltarex channel)
        {
            InternalName = channel.InternalName;
            DefaultName = channel.Name;
            Name = channel.Name;
        }

        public string InternalName { get; }

        /// <summary>
        /// The name the sensor gave the channel.
        /// </summary>
        public string DefaultName { get; }

        public string Name { get; set; }

        public bool IsActive { get; set; } = true;
    }
}
