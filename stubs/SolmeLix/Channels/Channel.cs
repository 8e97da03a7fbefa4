// Stand-in for the device SDK: base of all channels.
using SolmeLix.Utils;

namespace SolmeLix.Channels
{
    /// <summary>
    /// One signal of a sensor. The unit follows from Type, so retyping a channel changes its unit.
    /// </summary>
    public abstract class Channel
    {
        internal Channel(ChannelTypes type, string internalName)
        {
            Type = type;
            InternalName = internalName;
            Name = internalName;
        }

        public ChannelTypes Type { get; set; }

        /// <summary>
        /// Display name; starts as the internal name.
        /// </summary>
        public string Name { get; set; }

        public string InternalName { get; }

        public string GetUnitName()
        {
            switch (Type)
            {
                case ChannelTypes.EMG:
                case ChannelTypes.RMS:
                    return "mV";
                case ChannelTypes.ANALOG:
                    return "V";
                case ChannelTypes.ACC:
                case ChannelTypes.Acceleration:
                    return "g";
                case ChannelTypes.GYRO:
                    return "deg/s";
                case ChannelTypes.ResistanceSkinCheck:
                case ChannelTypes.imp:
                    return "kOhm";
                default:
                    return "";
            }
        }
    }
}
