// Stand-in for the device SDK: a simulated wireless sensor.
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf
{
    /// <summary>
    /// A wireless sensor of the simulated base station. Setting a sample mode rebuilds its channels.
    /// </summary>
    public class SensorTaltarexRf
    {
        private readonly SampleModeInfo[] _modes;

        internal SensorTaltarexRf(string friendlyName, ComponentProperties properties, int pairNumber, int sampleMode)
        {
            FriendlyName = friendlyName;
            Properties = properties;
            PairNumber = pairNumber;
            _modes = SampleModeCatalog.GetModes(properties.Type);
            Configuration = new SensorTaltarexRfConfiguration(_modes);
            SetSampleMode(sampleMode);
        }

        public string FriendlyName { get; set; }

        public ComponentProperties Properties { get; }

        /// <summary>
        /// Number given at pairing; 0 while not paired to the base station.
        /// </summary>
        public int PairNumber { get; internal set; }

        public SelectionState State { get; internal set; } = SelectionState.Unselected;

        /// <summary>
        /// False after PowerOff() until the sensor is paired again; a scan does not find it.
        /// </summary>
        public bool IsPoweredOn { get; internal set; } = true;

        public SensorTaltarexRfConfiguration Configuration { get; }

        /// <summary>
        /// Channels of the current sample mode; a new list after each mode change.
        /// </summary>
        public List<ChannelTaltarex> TaltarexChannels { get; private set; }

        /// <summary>
        /// Sets the mode by number (index into Configuration.SampleModes); false for an unknown number.
        /// </summary>
        public bool SetSampleMode(int sampleMode)
        {
            if (sampleMode < 0 || sampleMode >= _modes.Length)
            {
                return false;
            }
            Configuration.SampleMode = sampleMode;
            TaltarexChannels = _modes[sampleMode].CreateChannels();
            return true;
        }

        /// <summary>
        /// Sets the mode by its exact string; false for a string the sensor does not offer.
        /// </summary>
        public bool SetSampleMode(string modeString)
        {
            return SetSampleMode(Array.FindIndex(_modes, mode => mode.ModeString == modeString));
        }

        public bool PowerOff()
        {
            IsPoweredOn = false;
            return true;
        }
    }

    /// <summary>
    /// A second-generation sensor (the simulated Maize).
    /// </summary>
    public class SensorTaltarexRfGen2 : SensorTaltarexRf
    {
        internal SensorTaltarexRfGen2(string friendlyName, ComponentProperties properties, int pairNumber, int sampleMode)
            : base(friendlyName, properties, pairNumber, sampleMode)
        {
        }
    }

    /// <summary>
    /// The sensor's sample modes and the current one; Bandwidth is the number of base station slots
    /// the current mode takes.
    /// </summary>
    public class SensorTaltarexRfConfiguration
    {
        private readonly SampleModeInfo[] _modes;

        internal SensorTaltarexRfConfiguration(SampleModeInfo[] modes)
        {
            _modes = modes;
        }

        public int SampleMode { get; internal set; }

        public string ModeString => _modes[SampleMode].ModeString;

        public int Bandwidth => _modes[SampleMode].Bandwidth;

        public List<string> SampleModes => _modes.Select(mode => mode.ModeString).ToList();
    }
}
