/*
 * Decides which channels are hidden from view, based on the channel's type and internal name, or
 * on a fixed table of channel names per sensor type. It also flags low-rate EMG or quaternion
 * channels as skin-check channels.
 */
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Channels;
using SolmeLix.Utils;

namespace EldaDex.API.Channels
{
    internal class HiddenChannelDetector
    {
        /// <summary>
        /// Maps a sensor type to the channel names hidden for it, so sensor types missing from the
        /// table have no hidden names.
        /// </summary>
        private static readonly Dictionary<int, string[]> _skinCheckChannelNames = new Dictionary<int, string[]>()
        {
            {14, new [] { "EMG 2" } },
            {27, new [] { "EMG 2", "EMG 4" } }
        };

        internal bool ShouldBeHidden(int sensorType, Channel channel)
        {
            return IsHiddenChannelType(channel);
        }

        internal bool IsSkinCheckChannel(ChannelTypes type, double sampleRate)
        {
            // This is true only below 80; for example, EMG at 60 qualifies, but EMG at 80 does
            // not.
            return ((type == ChannelTypes.EMG) || (type == ChannelTypes.OrientationQuaternion)) && (sampleRate < 80);
        }

        private bool IsHiddenChannelType(Channel channel)
        {
            return (channel.Type == ChannelTypes.Acceleration) || (channel.Type == ChannelTypes.OrientationEuler)
                || (channel.InternalName.Contains("IMP"));
        }

        internal bool IsHiddenChannelName(int sensorType, string name)
        {
            string[] skinCheckChannelNames;
            // An unknown sensor type returns false instead of throwing, and names must match
            // exactly, including case.
            return (_skinCheckChannelNames.TryGetValue(sensorType, out skinCheckChannelNames) && skinCheckChannelNames.Contains(name));
        }
    }
}
