using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.RenderableSeries
{
    /// <summary>
    /// ChannelIndex defaults to 0, so unset series all share index zero.
    /// </summary>
    public class TaltarexChannelRenderableSeriesViewModel : LineRenderableSeriesViewModel
    {
        // Instead of using the series name, we want to keep track of the channelIndex
        public int ChannelIndex { get; set; }

    }
}
