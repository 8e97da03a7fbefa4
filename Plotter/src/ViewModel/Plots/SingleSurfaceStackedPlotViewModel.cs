/*
 * Stacked plot that draws every chart on one shared surface. Series and annotations for any plot
 * index all go to Plots[0], and each logical chart gets its own y axis placed in a row of that
 * surface. The constructor creates the single plot through AddPlotToStack, wraps its view, and
 * makes its x axis visible. Setting NumberOfCharts picks a row template from the view's resources
 * and adds the y axes.
 */
using Plotter.View.Plots;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.PlotControls;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.ViewModel.Plots
{
    public class SingleSurfaceStackedPlotViewModel : BaseStackedPlotViewModel
    {
        private int _numberOfCharts;

        public SingleSurfaceStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager)
            : base(name, plotTitle, viewportManager)
        {
            _numberOfCharts = 0;
            View = new SingleSurfaceStackedPlot(AddPlotToStack(0, XyDirection.XDirection, true, false, true).View)
            { DataContext = this };
            Plots[0].XAxisVisibility = Visibility.Visible;
        }

        /// <summary>
        /// The template key is the count followed by "row", so 3 selects "3row". Axes go into grid
        /// rows 0, 2, 4 for three charts, because each is placed at i*2. Every set adds new axes
        /// without removing earlier ones.
        /// </summary>
        public override int NumberOfCharts 
        { 
            get => _numberOfCharts;
            set
            {
                var currentPlot = Plots[0];
                _numberOfCharts = value;
                var template = (ItemsPanelTemplate)View.Resources[$"{_numberOfCharts}row"];
                currentPlot.LeftAxesPanelTemplate = template;
                currentPlot.RightAxesPanelTemplate = template;

                for(int i = 0; i < _numberOfCharts; i++)
                {
                    NumericAxis yAxis = CreateNewYAxis(i);
                    currentPlot.AddYAxis(yAxis);
                    Grid.SetRow(yAxis, i*2);
                }
            }
        }

        /// <summary>
        /// plotIndex is ignored; every annotation lands on the single surface.
        /// </summary>
        protected override void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation)
        {
            Plots[0].Annotations.Add(annotation);
        }

        protected override void ApplyRenderableSeriesToPlot(int plotIndex, List<TaltarexChannelRenderableSeriesViewModel> renderableSeriesList)
        {
            foreach (var rs in renderableSeriesList)
            {
                Plots[0].RenderableSeriesViewModels.Add(rs);
            }
        }

        /// <summary>
        /// Y1 is rowIndex / NumberOfCharts, so with 4 charts row 2 gets 0.5. Row 0 is set to 0
        /// explicitly, which also keeps it at 0 when NumberOfCharts is 0, where 0 * (1d / 0) would
        /// be NaN.
        /// </summary>
        protected override Plotter.ViewModel.Annotations.PlotLegendViewModel CreateNewPlotLegend(int rowIndex)
        {
            return new Plotter.ViewModel.Annotations.PlotLegendViewModel()
            {
                PlotIndex = rowIndex,
                Y1 = rowIndex == 0 ? 0 : rowIndex * (1d / NumberOfCharts)
            };
        }

        /// <summary>
        /// Left empty, so resetting an expanded surface here does not change the layout.
        /// </summary>
        public override void AddAllPlotsToStack()
        {
        }
    }
}
