/*
 * Holds a simulated sensor's identity and channel list for the plotter. The numeric mode is stored
 * as its decimal text, so mode 2 gives "2", and Channels starts empty for callers to fill.
 */
using System.Collections.Generic;
using Plotter.Model;

namespace EldaDex.FileWriter {
    public class SimulatedComponent : IPlotterComponent {
        public List<IPlotterChannel> Channels { get; set; } = new List<IPlotterChannel>();

        public SimulatedComponent(string name, int sensorId, int type, int mode = 0, int number = 0) {
            Name = name;
            SensorId = sensorId;
            Type = type;
            Mode = $"{mode}";
            Number = number;
        }

        public string Name { get; set; }
        public string Mode { get; set; }
        public int SensorId { get; }
        public int Type { get; set; }
        public int Number { get; set; }
    }
}
