/*
 * Thin light-blue vertical line annotation marking one event, with Y1 at 0.
 */
using System.Windows;
using System.Windows.Media;
using Plotter.ViewModel.Utility;
using Plotter.ViewModel.Plots;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.Annotations
{
    class EventIndicatorViewModel : VerticalLineAnnotationViewModel
    {
        public EventIndicatorViewModel()
        {
            Stroke = Color.FromArgb(255, 173, 216, 230);
            StrokeThickness = 1;
            Y1 = 0;
        }

        /// <summary>
        /// OverviewViewModel compares this key with each event id from the plotter, and a match
        /// moves this line's X1.
        /// </summary>
        public string EventId { get; set; }
    }
}
