/*
 * Wraps a stacked plot view model in a CustomStackedPlot view built from that model's View, and
 * toggles the metrics panes of all its plots together.
 */
using System.Linq;
using Plotter.View.Plots;
using Plotter.ViewModel.Utility;

namespace Plotter.ViewModel.Plots
{
    public class CustomStackedPlotViewModel : PropertyChangedBase
    {
        private CustomStackedPlot _view;

        public CustomStackedPlotViewModel(BaseStackedPlotViewModel plotViewModel)
        {
            PlotViewModel = plotViewModel;
            _view = new CustomStackedPlot(plotViewModel.View)
            {
                DataContext = this
            };
        }

        public BaseStackedPlotViewModel PlotViewModel { get; }

        /// <summary>
        /// Reads only the first plot, so it throws if the stack has no plots.
        /// </summary>
        public bool AreMetricsPanesExpanded => PlotViewModel.Plots.First().View.AreMetricsExpanded;

        public CustomStackedPlot GetView()
        {
            return _view;
        }

        public void SetMetricsPanesVisibility(bool areVisible)
        {
            foreach (var pViewModel in PlotViewModel.Plots)
            {
                pViewModel.View.AreMetricsExpanded = areVisible;
            }
        }

        /// <summary>
        /// Detaches the view and empties its plot container; GetView returns null afterwards.
        /// </summary>
        public void ClearView()
        {
            if (_view != null)
            {
                _view.DataContext = null;
                _view.plotContainer.Children.Clear();
            }
            _view = null;
        }
    }
}
