/*
 * Wraps one Taltarex channel as a plotter channel, copying its name, rate, units and type and
 * deciding whether it is shown and how tall its y axis is. The constructor does this in a fixed
 * order: rate, skin-check reclassification, units and type text, visibility, then y range. The
 * reclassification writes back to the channel passed in, so the caller's channel object also
 * reports the new type afterwards.
 */
using System;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Channels;
using SolmeLix.Utils;
using EldaDex.API.Channels;
using Plotter.Model;

namespace EldaDex.Plotter
{
    internal class PlotterTaltarexChannel : IPlotterChannel
    {
        private const int MaizeSensorType = 29;

        public string Name { get; set; } = "TaltarexChannel";
        public int SensorType { get; set; } = 1;
        public double SampleRate { get; set; } = 0;
        public string Units { get; set; } = "";
        public string ChannelType { get; set; } = "";
        public double YaxisRange { get; set; } = 0;
        public int range;

        private readonly HiddenChannelDetector _hiddenChannelDetector = new HiddenChannelDetector();

        public PlotterTaltarexChannel(ChannelTaltarex channel, int sensorType)
        {
            SensorType = sensorType;
            // Sensor type 29 plots at the channel's native rate; other types use SampleRate.
            if(sensorType == MaizeSensorType)
            {
                SampleRate = channel.NativeSampleRate;
            }
            else
                SampleRate = channel.SampleRate;

            // Must run before Units and ChannelType are read, so that both reflect
            // ResistanceSkinCheck.
            if(_hiddenChannelDetector.IsSkinCheckChannel(channel.Type, channel.SampleRate))
            {
                channel.Type = ChannelTypes.ResistanceSkinCheck;
            }
            Units = channel.GetUnitName();
            ChannelType = channel.Type.ToString();

            DisplayChannel = !_hiddenChannelDetector.ShouldBeHidden(sensorType, channel);
            Name = channel.Name;
            InternalName = channel.InternalName;
            SamplePerFrame = channel.SamplesPerFrame;

            switch (ChannelType)
            {
                case "EMG":
                case "RMS":
                case "ANALOG":
                    // Maize EMG, RMS and analog channels get a fixed span of 100; every other
                    // sensor type gets 5.5.
                    YaxisRange = (SensorType == MaizeSensorType) ? 100 : 5.5;
                    break;
                // ACC and GYRO channels are expected to be the ImAcc and ImGyro subclasses, whose
                // configured range becomes the span. Returning here ends the constructor, since
                // every other property is already set.
                case "ACC":
                {
                    var chanAcc = channel as ChannelTaltarexImAcc;
                    YaxisRange = chanAcc.ChannelRange;
                    return;
                }
                case "GYRO":
                {
                    var chanGyro = channel as ChannelTaltarexImGyro;
                    YaxisRange = chanGyro.ChannelRange;
                    return;
                }
                default:
                    // The span of the channel's value range, e.g. a minimum of -2.5 and a maximum
                    // of 2.5 give 5.
                    YaxisRange = channel.MaxValue - channel.MinValue;
                    break;
            }
        }

        public int SamplePerFrame { get; set; }

        public string InternalName { get; }
        public bool DisplayChannel { get; set; }

    }
}
