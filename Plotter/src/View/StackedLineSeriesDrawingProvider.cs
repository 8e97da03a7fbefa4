/*
 * A line drawing provider that hides points whose y value lies outside the y axis's visible range.
 * OnDraw reads that range and builds a copy of the point series in which those points are NaN. It
 * then hands the copy, with the rest of the render pass data unchanged, to the base line drawing.
 */
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.RenderableSeries.DrawingProviders;
using SciChart.Data.Model;
using SciChart.Drawing.Common;
using System.Linq;

namespace Plotter.View
{
    public class StackedLineSeriesDrawingProvider : LineSeriesDrawingProvider
    {
        public StackedLineSeriesDrawingProvider(BaseRenderableSeries renderableSeries) : base(renderableSeries)
        {
        }

        public override void OnDraw(IRenderContext2D renderContext, IRenderPassData renderPassData)
        {
            var yAxis = RenderableSeries.YAxis as NumericAxis;
            // When the y axis is not a NumericAxis, nothing is drawn for this series.
            if (yAxis != null)
            {
               // A null range reaches FilterPoints, which then returns the series untouched.
               var range = yAxis.VisibleRange?.AsDoubleRange();
                var visiblePointSeries =FilterPoints(renderPassData.PointSeries, range);

                // The pass data is rebuilt because only the point series differs. Range,
                // calculators, resampling hash and transformation are passed through.
                var localPassData = new RenderPassData(renderPassData.PointRange, 
                    renderPassData.XCoordinateCalculator, renderPassData.YCoordinateCalculator, 
                    visiblePointSeries, renderPassData.ResamplingHash, renderPassData.TransformationStrategy);

                base.OnDraw(renderContext, localPassData);
            }
        }

        private IPointSeries FilterPoints(IPointSeries pointSeries, DoubleRange yAxisRange)
        {
            if (yAxisRange == null)
            {
                return pointSeries;
            }

            // The arrays keep the full length, so each index still lines up with
            // pointSeries.Indexes.
            var xs = new double[pointSeries.Count];
            var ys = new double[pointSeries.Count];

            for (int i = 0; i < pointSeries.Count; i++)
            {
                var yValue = pointSeries.YValues[i];
                // Both bounds are inclusive. For a range of 0..10 and y values 5, 12 and 10, the
                // points at 5 and 10 are kept and the one at 12 becomes NaN.
                if (yValue >= yAxisRange.Min && yValue <= yAxisRange.Max)
                {
                    xs[i] = pointSeries.XValues[i];
                    ys[i] = pointSeries.YValues[i];
                }
                else
                {
                    // X is set to NaN too, so the point is dropped as a whole.
                    xs[i] = double.NaN;
                    ys[i] =double.NaN;
                }
            }

            return new Point2DSeries(new Values<double>(xs), new Values<double>(ys), pointSeries.Indexes);
        }
    }
}
