/*
 * Builds a plotter component from a paired RF sensor, copying its identity and mode and wrapping
 * each of its channels, in order, as a PlotterTaltarexChannel.
 */
using System.Collections.Generic;
using SolmeLix.Components.TaltarexRf;
using Plotter.Model;

namespace EldaDex.Plotter
{
    class PlotterTaltarexComponent : IPlotterComponent
    {

        public object SensorType;

        public string Name { get; set; }
        public int SensorId { get; }
        public string Mode { get; set; }

        public List<IPlotterChannel> Channels { get; set; } = new List<IPlotterChannel>();
        public int Type { get; set; } = 1;
        public int sensorNumber;
        public PlotterTaltarexComponent(SensorTaltarexRf sensorRF)
        {
            // Type is set first because each channel uses it to pick its rate, visibility and y
            // span.
            Type = sensorRF.Properties.Type;
            SensorType = sensorRF.GetType();
            sensorNumber = sensorRF.PairNumber;
            Name = sensorRF.FriendlyName;
            SensorId = sensorRF.Properties.Sid;
            Mode = sensorRF.Configuration.ModeString;
            foreach (var chan in sensorRF.TaltarexChannels)
            {
                Channels.Add(new PlotterTaltarexChannel(chan, Type));
            }
        }
    }
}
