// Stand-in for the SciChart chart library (a renderer that is not rebuilt): renderable series and drawing
// providers, which draw nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries.DrawingProviders;
using SciChart.Data.Model;
using SciChart.Drawing.Common;

namespace SciChart.Drawing.Common
{
    public interface IRenderContext2D
    {
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public enum LineDrawMode { ClosedGaps }

    public class BaseRenderableSeries : Control
    {
        public IAxis YAxis { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
        public LineDrawMode DrawNaNAs { get; set; }
        public ObservableCollection<ISeriesDrawingProvider> DrawingProviders { get; set; }
    }

    public interface IRenderPassData
    {
        object PointRange { get; }
        object XCoordinateCalculator { get; }
        object YCoordinateCalculator { get; }
        IPointSeries PointSeries { get; }
        int ResamplingHash { get; }
        object TransformationStrategy { get; }
    }

    public class RenderPassData : IRenderPassData
    {
        public RenderPassData(object pointRange, object xCoordinateCalculator, object yCoordinateCalculator, IPointSeries pointSeries, int resamplingHash, object transformationStrategy)
        {
            PointRange = pointRange;
            XCoordinateCalculator = xCoordinateCalculator;
            YCoordinateCalculator = yCoordinateCalculator;
            PointSeries = pointSeries;
            ResamplingHash = resamplingHash;
            TransformationStrategy = transformationStrategy;
        }

        public object PointRange { get; }
        public object XCoordinateCalculator { get; }
        public object YCoordinateCalculator { get; }
        public IPointSeries PointSeries { get; }
        public int ResamplingHash { get; }
        public object TransformationStrategy { get; }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries.DrawingProviders
{
    using SciChart.Charting.Visuals.RenderableSeries;

    public interface ISeriesDrawingProvider
    {
    }

    /// <summary>
    /// OnDraw is empty in this stub, unlike SciChart's LineSeriesDrawingProvider, which draws the
    /// series as a line. A subclass that calls base.OnDraw therefore gets no line, and nothing is
    /// sent to the render context.
    /// </summary>
    public class LineSeriesDrawingProvider : ISeriesDrawingProvider
    {
        public LineSeriesDrawingProvider(BaseRenderableSeries renderableSeries)
        {
            RenderableSeries = renderableSeries;
        }

        public BaseRenderableSeries RenderableSeries { get; }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public virtual void OnDraw(IRenderContext2D renderContext, IRenderPassData renderPassData)
        {
        }
    }
}
