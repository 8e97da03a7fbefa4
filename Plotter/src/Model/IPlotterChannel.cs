/*
 * Contract for a plotted channel's naming, sensor, scaling, units and display settings; all are
 * settable except the internal name.
 */
using System;

namespace Plotter.Model
{
    public interface IPlotterChannel
    {
        String Name { get; set; }
        int SensorType { get; set; }
        double YaxisRange { get; set; }
        double SampleRate { get; set; }
        String Units { get; set; }
        String ChannelType { get; set; }
        String InternalName { get; }
        bool DisplayChannel { get; set; }
    }
}
