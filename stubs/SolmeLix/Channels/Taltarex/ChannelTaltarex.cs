// Stand-in for the device SDK: channels of the wireless sensors.
using SolmeLix.Pipelines;
using SolmeLix.Utils;

namespace SolmeLix.Channels.Taltarex
{
    /// <summary>
    /// A live sensor channel. SampleRate is the streamed rate, SamplesPerFrame per 13.5 ms frame
    /// (26 gives 1925.93 Hz); NativeSampleRate is the rate the sensor samples at.
    /// </summary>
    public class ChannelTaltarex : Channel
    {
        internal ChannelTaltarex(ChannelTypes type, string internalName, int samplesPerFrame, double nativeSampleRate, double range)
            : base(type, internalName)
        {
            SamplesPerFrame = samplesPerFrame;
            SampleRate = samplesPerFrame / Pipeline.FrameLength;
            NativeSampleRate = nativeSampleRate;
            MaxValue = range;
            MinValue = -range;
        }

        public int SamplesPerFrame { get; }

        public double SampleRate { get; }

        public double NativeSampleRate { get; }

        public double MaxValue { get; }

        public double MinValue { get; }
    }

    /// <summary>
    /// Accelerometer axis; ChannelRange is the mode's range in g.
    /// </summary>
    public class ChannelTaltarexImAcc : ChannelTaltarex
    {
        internal ChannelTaltarexImAcc(string internalName, int samplesPerFrame, double range)
            : base(ChannelTypes.ACC, internalName, samplesPerFrame, samplesPerFrame / Pipeline.FrameLength, range)
        {
            ChannelRange = range;
        }

        public double ChannelRange { get; }
    }

    /// <summary>
    /// Gyroscope axis; ChannelRange is the mode's range in deg/s.
    /// </summary>
    public class ChannelTaltarexImGyro : ChannelTaltarex
    {
        internal ChannelTaltarexImGyro(string internalName, int samplesPerFrame, double range)
            : base(ChannelTypes.GYRO, internalName, samplesPerFrame, samplesPerFrame / Pipeline.FrameLength, range)
        {
            ChannelRange = range;
        }

        public double ChannelRange { get; }
    }

    /// <summary>
    /// Analog input of a second-generation sensor; no simulated sensor has one.
    /// </summary>
    public class ChannelTaltarexAnalogGen2 : ChannelTaltarex
    {
        internal ChannelTaltarexAnalogGen2(string internalName, int samplesPerFrame, double range)
            : base(ChannelTypes.ANALOG, internalName, samplesPerFrame, samplesPerFrame / Pipeline.FrameLength, range)
        {
        }
    }
}
