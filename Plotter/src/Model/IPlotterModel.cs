using Plotter.ViewModel;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots;
using System.Collections.ObjectModel;

namespace Plotter.Model
{
    /// <summary>
    /// Channels are identified by integer ids, and getChannelByID and getChannelID convert in both
    /// directions.
    /// </summary>
    public interface IPlotterModel
    {
        PlotMode Mode { get; set; }

        PlotterViewModel PlotterViewModel { get; set; }

        IPlotterChannel getChannelByID(int id);

        int getChannelID(IPlotterChannel channel);
    }

    /// <summary>
    /// Collection is the live-recording mode and Post is the after-recording mode.
    /// </summary>
    public enum PlotMode
    {
        Collection,
        Post,
        // Other names for the same two modes: Live and _3DPlot are live plots, _2DPlot the post plots.
        Live = Collection,
        _3DPlot = Collection,
        _2DPlot = Post
    };
}
