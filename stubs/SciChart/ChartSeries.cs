// Stand-in for the SciChart chart library (a renderer that is not rebuilt): series and annotation view models
// that hold their values; annotations raise their drag events when told to.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;

namespace SciChart.Charting.Model.ChartSeries
{
    public interface IRenderableSeriesViewModel
    {
        string StyleKey { get; set; }
    }

    public class LineRenderableSeriesViewModel : IRenderableSeriesViewModel
    {
        public IDataSeries DataSeries { get; set; }
        public Color? Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public string YAxisId { get; set; }
        public string StyleKey { get; set; }
    }

    public interface IAnnotationViewModel
    {
        string YAxisId { get; set; }
    }

    public abstract class BaseAnnotationViewModel : IAnnotationViewModel
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public AnnotationCoordinateMode CoordinateMode { get; set; }
        public string YAxisId { get; set; }
    }

    public class VerticalLineAnnotationViewModel : BaseAnnotationViewModel
    {
        public Color Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public bool IsEditable { get; set; }
        public bool ShowLabel { get; set; }
        public object LabelValue { get; set; }
        public LabelPlacement LabelPlacement { get; set; }
        public Brush Foreground { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public event EventHandler<AnnotationDragDeltaEventArgs> DragDelta;
        public event EventHandler<EventArgs> DragEnded;
    }

    public class CustomAnnotationViewModel : BaseAnnotationViewModel
    {
        public HorizontalAnchorPoint HorizontalAnchorPoint { get; set; }

        /// <summary>
        /// The annotation control type the renderer would build for this view model.
        /// </summary>
        public virtual Type ViewType => typeof(CustomAnnotation);
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    /// <summary>
    /// SciChart also has Absolute and RelativeX coordinate modes. Only these two exist here.
    /// </summary>
    public enum AnnotationCoordinateMode { Relative, RelativeY }

    /// <summary>
    /// SciChart also offers Left and Center anchor points. Here Right is the only one.
    /// </summary>
    public enum HorizontalAnchorPoint { Right }

    public enum LabelPlacement { BottomRight }

    public class CustomAnnotation : ContentControl
    {
    }
}

namespace SciChart.Charting.Visuals.Events
{
    public class AnnotationDragDeltaEventArgs : EventArgs
    {
    }
}
