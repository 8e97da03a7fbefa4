/*
 * Groups the TCU bridge, plotter bridge, SHPF writer and CSV writer so they can be passed around
 * together.
 */
using EldaDex.FileWriter;
using EldaDex.Plotter;
using EldaDex.TCU;

namespace EldaDex.Utility
{
    internal class ModuleCollection
    {
        public TCUBridge TCU { get; internal set; }
        public PlotterBridge Plotter { get; internal set; }
        public SHPFWriter FileWriter{ get; internal set; }
        public CSVWriter CsvWriter { get; internal set; }
    }
}
