/*
 * A fast line series that draws only through StackedLineSeriesDrawingProvider and joins its line
 * across NaN gaps.
 */
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System.Collections.ObjectModel;

namespace Plotter.View
{
    public sealed class StackedLineRenderableSeries : FastLineRenderableSeries
    {
        public StackedLineRenderableSeries()
        {
            // The provider turns out-of-range points into NaN, and closed gaps bridge them instead
            // of breaking the line.
            DrawNaNAs = LineDrawMode.ClosedGaps;
            // Replacing the whole collection makes this provider the only one that draws.
            DrawingProviders = new ObservableCollection<SciChart.Charting.Visuals.RenderableSeries.DrawingProviders.ISeriesDrawingProvider>
            {
                new StackedLineSeriesDrawingProvider(this)
            };
        }
    }
}
