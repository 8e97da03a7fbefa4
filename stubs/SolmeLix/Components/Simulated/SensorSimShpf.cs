// Stand-in for the device SDK: a sensor read back from an SHPF file.
using System.Collections.Generic;
using SolmeLix.Channels.Simulated;

namespace SolmeLix.Components.Simulated
{
    /// <summary>
    /// A recorded sensor: sid, type, mode number and pair number as the file stores them.
    /// </summary>
    public class SensorSimShpf
    {
        public int sid;
        public int type;
        public int mode;
        public int number;
        public string name;

        internal SensorSimShpf()
        {
            Configuration = new SensorSimConfiguration(this);
        }

        public List<ChannelSim> SimChannels { get; } = new List<ChannelSim>();

        public SensorSimConfiguration Configuration { get; }
    }

    /// <summary>
    /// Mode strings of the recorded sensor's type.
    /// </summary>
    public class SensorSimConfiguration
    {
        private readonly SensorSimShpf _sensor;

        internal SensorSimConfiguration(SensorSimShpf sensor)
        {
            _sensor = sensor;
        }

        /// <summary>
        /// The string of the given mode number for this sensor's type; "undefined" if there is none.
        /// </summary>
        public string GetModeString(int mode)
        {
            return SampleModeCatalog.GetModeString(_sensor.type, mode);
        }
    }
}
