/*
 * Stacks plots vertically in one column and counts the single charts they contain, a total the
 * Avanti layout uses to balance its columns.
 */
using EldaDex.Plotter.View;
using Plotter.View.Plots;
using Plotter.ViewModel.Plots;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.Plotter.ViewModel
{
    internal class PlotCollectionColumnViewModel
    {
        private int _plotCount;

        public PlotCollectionColumnView View { get; }
        public int NumberOfSinglePlots { get; private set; } = 0;

        public PlotCollectionColumnViewModel()
        {
            _plotCount = 0;

            var view = new PlotCollectionColumnView();
            view.DataContext = this;
            View = view;
        }

        public void AddPlot(CustomStackedPlot plot)
        {
            // From the second plot on, the bottom chart of the previous plot loses its x axis, so
            // only the lowest plot in the column shows one.
            if(_plotCount++ != 0)
            {
                var lastStackedPlot = View.Plots.Children[View.Plots.Children.Count - 1] as CustomStackedPlot;
                var lastBaseStackedPlot = GetStackedPlotViewModel(lastStackedPlot);
                lastBaseStackedPlot.Plots.Last().XAxisVisibility = Visibility.Collapsed;
            }

            // A plot adds its chart count, e.g. a plot of three charts adds 3.
            NumberOfSinglePlots += GetStackedPlotViewModel(plot).NumberOfCharts;
            View.Plots.Children.Add(plot);
        }

        /// <summary>
        /// Resets both counters, so the next AddPlot counts as the first again.
        /// </summary>
        public void ClearPlots()
        {
            _plotCount = 0;
            NumberOfSinglePlots = 0;
            View.Plots.Children.Clear();
        }

        private BaseStackedPlotViewModel GetStackedPlotViewModel(CustomStackedPlot plot)
        {
            return (plot.DataContext as CustomStackedPlotViewModel).PlotViewModel;
        }
    }
}
