using Plotter.ViewModel;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Utility.GenericTypes;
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
        Post
    };
}
