/*
 * Vertical line annotation marking the current frame, drawn as an opaque orange 2-pixel line with
 * Y1 at 0; OverviewViewModel moves its X1 whenever CurrentXFrame changes.
 */
using System.Windows;
using System.Windows.Media;
using Plotter.ViewModel.Utility;
using Plotter.ViewModel.Plots;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.Annotations
{
    class CurrentFrameIndicatorViewModel : VerticalLineAnnotationViewModel
    {
        public CurrentFrameIndicatorViewModel()
        {
            Stroke = Color.FromArgb(255, 255, 165, 0);
            StrokeThickness = 2;
            Y1 = 0;
        }

        public string Name { get; set; }
    }
}
