/*
 * Computes per-channel summary statistics for a side panel. The sample array is copied into a
 * list, MathUtil computes AC RMS, RMS and peak-to-peak from it, and the results are packed with
 * the channel name into a bindable result object.
 */
using PelsaLia;
using System.Collections.Generic;

namespace Plotter.ViewModel
{
    class XRangeMetricsCalculator
    {
        public XRangeMetricsCalculator()
        {

        }
        public SidePanelMetricsDataBinding UpdateMetricsForOneChannel(string channelName, double[] yData)
        {

            var ans= new SidePanelMetricsDataBinding();
            var temp = new List<double>(yData);

            ans.AC_RMS = MathUtil.AC_RMS(temp);
            ans.RMS = MathUtil.RMS(temp);
            ans.PK_PK = MathUtil.PK_PK(temp);
            ans.ChannelName = channelName;

            return ans;
        }
    }
    public class SidePanelMetricsDataBinding
    {
        public string ChannelName { get; set; }
        public double AC_RMS { get; set; }
        public double RMS { get; set; }
        public double PK_PK { get; set; }
    }
}
