/*
 * Contract for a sensor component grouping a list of channels; everything but the sensor id is
 * settable.
 */
using System;
using System.Collections.Generic;

namespace Plotter.Model
{
    public interface IPlotterComponent
    {
        String Name { get; set; }
        int SensorId { get; }
        string Mode { get; set; }
        int Type { get; set; }
        List<IPlotterChannel> Channels { get; set; }
    }
}
