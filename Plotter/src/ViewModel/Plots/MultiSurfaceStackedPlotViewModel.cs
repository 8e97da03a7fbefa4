/*
 * Stacked plot in which each plot index is its own chart surface with one Y axis, laid out as rows
 * of a panel in the view. A plot's index and its position in Plots are the same, and the overrides
 * rely on this when they index Plots directly. Setting NumberOfCharts creates the surfaces, and
 * AddAllPlotsToStack rebuilds the panel from Plots.
 */
using System.Linq;
using System.Windows;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using Plotter.View.Plots;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.RenderableSeries;

namespace Plotter.ViewModel.Plots
{
    public class MultiSurfaceStackedPlotViewModel : BaseStackedPlotViewModel
    {
        private int _numberOfCharts;

        public MultiSurfaceStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager) 
            : base(name, plotTitle, viewportManager)
        {
            View = new MultiSurfaceStackedPlot
            {
                DataContext = this
            };
        }

        public override int NumberOfCharts
        {
            get => _numberOfCharts;
            set
            {
                // Each set appends plots 0 to value-1, each with a new Y axis, and does not remove
                // the plots already there.
                _numberOfCharts = value;
                for (int i = 0; i < _numberOfCharts; i++)
                {
                    var yAxis = CreateNewYAxis(i);
                    // Arguments: zoom and pan in both X and Y, rubber zoom not limited to X, zoom
                    // extents on, cursor modifier off.
                    var plotSurfaceViewModel = AddPlotToStack(i, XyDirection.XYDirection, false, true, false);
                    plotSurfaceViewModel.AddYAxis(yAxis);
                    ((View as MultiSurfaceStackedPlot).plotSurfacePanel).Children.Add(plotSurfaceViewModel.View);
                }

                if (Plots.Count > 0)
                {
                    // If there is only one chart or if this is not the first chart added, keep the axis
                    // visible.
                    if (Plots.Count > 1)
                    {
                        Plots.Last().XAxisVisibility = Visibility.Visible;
                    }
                    else
                    {
                        Plots[0].XAxisVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the panel from Plots, one row per plot, in list order.
        /// </summary>
        public override void AddAllPlotsToStack()
        {
            ((View as MultiSurfaceStackedPlot).plotSurfacePanel).Children.Clear();
            (View as MultiSurfaceStackedPlot).plotSurfacePanel.Rows = Plots.Count;
            foreach (var plot in Plots)
            {
                ((View as MultiSurfaceStackedPlot).plotSurfacePanel).Children.Add(plot.View);
            }
        }

        #region -- Protected overrides --
        protected override void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation)
        {
            // plotIndex is used directly as a position in Plots.
            Plots[plotIndex].Annotations.Add(annotation);
        }

        protected override void ApplyRenderableSeriesToPlot(int plotIndex, System.Collections.Generic.List<TaltarexChannelRenderableSeriesViewModel> renderableSeriesList)
        {
            foreach (var rSeries in renderableSeriesList)
            {
                Plots[plotIndex].RenderableSeriesViewModels.Add(rSeries);
            }
        }

        protected override PlotLegendViewModel CreateNewPlotLegend(int rowIndex)
        {
            // PlotIndex ties the legend to its row.
            return new PlotLegendViewModel
            {
                PlotIndex = rowIndex,
                Y1 = 0 // default
            };
        }
        #endregion
    }
}
