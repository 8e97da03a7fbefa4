/*
 * Vertical line annotation for metrics, styled like the current-frame line: opaque orange, 2
 * pixels wide, with Y1 fixed at 0.
 */
using System.Windows;
using System.Windows.Media;
using Plotter.ViewModel.Plots;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.Annotations
{
    class MetricsIndicatorViewModel : VerticalLineAnnotationViewModel
    {
        public MetricsIndicatorViewModel()
        {
            Stroke = Color.FromArgb(255, 255, 165, 0);
            StrokeThickness = 2;
            Y1 = 0;
        }
    }
}
