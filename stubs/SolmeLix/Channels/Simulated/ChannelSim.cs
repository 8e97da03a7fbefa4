// Stand-in for the device SDK: a channel read back from an SHPF file.
using System;
using System.Collections.Generic;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Simulated
{
    /// <summary>
    /// A recorded channel. The file holds no channel type, so it is taken from the first word of
    /// the internal name ("ACC X" gives ACC), EMG if that word names no type.
    /// </summary>
    public class ChannelSim : Channel
    {
        private readonly List<double> _constants = new List<double>();

        internal ChannelSim(string name, string internalName, double frequency, int width)
            : base(Enum.TryParse(internalName.Split(' ')[0], out ChannelTypes type) ? type : ChannelTypes.EMG, internalName)
        {
            Name = name;
            Frequency = frequency;
            Width = width;
        }

        /// <summary>
        /// Sample rate in Hz.
        /// </summary>
        public double Frequency { get; }

        /// <summary>
        /// Sid of the sensor the channel belongs to.
        /// </summary>
        public int SensorId { get; internal set; }

        /// <summary>
        /// Samples of this channel in each block of the file.
        /// </summary>
        internal int Width { get; }

        /// <summary>
        /// The channel's whole recording (the list itself, not a copy).
        /// </summary>
        public List<double> GetConstants()
        {
            return _constants;
        }
    }
}
