/*
 * Custom annotation holding a fixed title string, placed in relative coordinates at X1 = 0, the
 * plot's left edge, and rendered by the PlotTitle view.
 */
using Plotter.ViewModel.Utility;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;

namespace Plotter.ViewModel.Annotations
{
    class PlotTitleViewModel : CustomAnnotationViewModel
    {
        public PlotTitleViewModel(string plotTitle)
        {
            CoordinateMode = AnnotationCoordinateMode.Relative;
            X1 = 0;

            PlotTitle = plotTitle;
        }

        public string PlotTitle { get; }

        public override System.Type ViewType => typeof(global::Plotter.View.Annotations.PlotTitle);
    }
}
