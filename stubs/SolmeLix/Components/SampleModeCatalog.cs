// Stand-in for the device SDK: the sample modes of the simulated sensor types.
using System.Collections.Generic;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Pipelines;
using SolmeLix.Utils;

namespace SolmeLix.Components
{
    /// <summary>
    /// One sample mode: its string, the channels it streams and the base station slots it takes.
    /// </summary>
    internal class SampleModeInfo
    {
        private const int ImuSamplesPerFrame = 2;

        internal SampleModeInfo(string modeString, int emgChannels, int emgSamplesPerFrame, double emgNativeRate, double emgRange, double accRange, double gyroRange, int bandwidth)
        {
            ModeString = modeString;
            EmgChannels = emgChannels;
            EmgSamplesPerFrame = emgSamplesPerFrame;
            EmgNativeRate = emgNativeRate;
            EmgRange = emgRange;
            AccRange = accRange;
            GyroRange = gyroRange;
            Bandwidth = bandwidth;
        }

        internal string ModeString { get; }

        internal int EmgChannels { get; }

        internal int EmgSamplesPerFrame { get; }

        internal double EmgNativeRate { get; }

        internal double EmgRange { get; }

        /// <summary>
        /// Range in g, 0 for no accelerometer.
        /// </summary>
        internal double AccRange { get; }

        /// <summary>
        /// Range in deg/s, 0 for no gyroscope.
        /// </summary>
        internal double GyroRange { get; }

        internal int Bandwidth { get; }

        /// <summary>
        /// EMG channels first ("EMG 1", ...), then "ACC X/Y/Z", then "GYRO X/Y/Z"; IMU axes at 148 Hz.
        /// </summary>
        internal List<ChannelTaltarex> CreateChannels()
        {
            var channels = new List<ChannelTaltarex>();
            for (int i = 1; i <= EmgChannels; i++)
            {
                channels.Add(new ChannelTaltarex(ChannelTypes.EMG, "EMG " + i, EmgSamplesPerFrame, EmgNativeRate, EmgRange));
            }
            foreach (string axis in new[] { "X", "Y", "Z" })
            {
                if (AccRange > 0)
                {
                    channels.Add(new ChannelTaltarexImAcc("ACC " + axis, ImuSamplesPerFrame, AccRange));
                }
            }
            foreach (string axis in new[] { "X", "Y", "Z" })
            {
                if (GyroRange > 0)
                {
                    channels.Add(new ChannelTaltarexImGyro("GYRO " + axis, ImuSamplesPerFrame, GyroRange));
                }
            }
            return channels;
        }
    }

    /// <summary>
    /// Sample modes by sensor type (14 Taltarex, 29 Maize); a mode's number is its index.
    /// </summary>
    internal static class SampleModeCatalog
    {
        private static readonly Dictionary<int, SampleModeInfo[]> _modes = new Dictionary<int, SampleModeInfo[]>
        {
            {
                14, new[]
                {
                    new SampleModeInfo("EMG raw (1926Hz), +/-11mv, 20-450Hz", 1, 26, 26 / Pipeline.FrameLength, 11, 0, 0, 1),
                    new SampleModeInfo("EMG raw (1111Hz), +/-11mv, 20-450Hz", 1, 15, 15 / Pipeline.FrameLength, 11, 0, 0, 1),
                    new SampleModeInfo("EMG raw (1926Hz), ACC 16g (148Hz), +/-11mv, 20-450Hz", 1, 26, 26 / Pipeline.FrameLength, 11, 16, 0, 1),
                    new SampleModeInfo("EMG raw (1926Hz), ACC 8g (148Hz), +/-11mv, 20-450Hz", 1, 26, 26 / Pipeline.FrameLength, 11, 8, 0, 1),
                    new SampleModeInfo("EMG raw (1926Hz), GYRO 2000dps (148Hz), +/-11mv, 20-450Hz", 1, 26, 26 / Pipeline.FrameLength, 11, 0, 2000, 1),
                    new SampleModeInfo("EMG raw (1926Hz), ACC 16g (148Hz), GYRO 2000dps (148Hz), +/-11mv, 20-450Hz", 1, 26, 26 / Pipeline.FrameLength, 11, 16, 2000, 2)
                }
            },
            {
                29, new[]
                {
                    new SampleModeInfo("16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|", 16, 14, 14 / Pipeline.FrameLength, 100, 0, 0, 4),
                    new SampleModeInfo("16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=2|", 16, 14, 14 / Pipeline.FrameLength, 100, 0, 0, 4),
                    new SampleModeInfo("16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=1|", 16, 14, 14 / Pipeline.FrameLength, 100, 0, 0, 4),
                    new SampleModeInfo("8ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|", 8, 27, 2000, 100, 0, 0, 4)
                }
            }
        };

        internal static SampleModeInfo[] GetModes(int sensorType)
        {
            return _modes[sensorType];
        }

        /// <summary>
        /// "undefined" for a type or number with no mode.
        /// </summary>
        internal static string GetModeString(int sensorType, int sampleMode)
        {
            return _modes.TryGetValue(sensorType, out SampleModeInfo[] modes) && sampleMode >= 0 && sampleMode < modes.Length
                ? modes[sampleMode].ModeString
                : "undefined";
        }
    }
}
