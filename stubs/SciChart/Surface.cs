// Stand-in for the SciChart chart library (a renderer that is not rebuilt): the surface hosts its axes, series,
// annotations and modifiers and draws nothing; viewport managers and the zoom history keep and set ranges.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.HistoryManagers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Services;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Annotations")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.ChartModifiers")]

namespace SciChart.Charting
{
    public enum XyDirection { XDirection, XYDirection }
}

namespace SciChart.Charting.Services
{
    public class RenderPassInfo
    {
    }
}

namespace SciChart.Charting.Visuals
{
    public enum ZoomStates { UnZoomed, Zoomed, UserZooming, UserZoomed }

    public interface ISciChartSurface
    {
        ZoomStates ZoomState { get; set; }
        void ZoomExtents();
    }

    public class SciChartSurface : Control, ISciChartSurface
    {
        public static readonly DependencyProperty XAxisProperty = DependencyProperty.Register(nameof(XAxis), typeof(IAxis), typeof(SciChartSurface), new PropertyMetadata(null, OnXAxisChanged));
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register(nameof(RenderableSeries), typeof(IEnumerable), typeof(SciChartSurface));
        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(nameof(Annotations), typeof(IEnumerable), typeof(SciChartSurface));
        /// <summary>
        /// The default here is null, while SciChart's surface starts with a DefaultViewportManager.
        /// Until one is set in this stub, InvalidateElement changes no axis range.
        /// </summary>
        public static readonly DependencyProperty ViewportManagerProperty = DependencyProperty.Register(nameof(ViewportManager), typeof(DefaultViewportManager), typeof(SciChartSurface), new PropertyMetadata(null, OnViewportManagerChanged));
        public static readonly DependencyProperty ChartModifierProperty = DependencyProperty.Register(nameof(ChartModifier), typeof(ChartModifierBase), typeof(SciChartSurface));
        public static readonly DependencyProperty LeftAxesPanelTemplateProperty = DependencyProperty.Register(nameof(LeftAxesPanelTemplate), typeof(ItemsPanelTemplate), typeof(SciChartSurface));
        public static readonly DependencyProperty RightAxesPanelTemplateProperty = DependencyProperty.Register(nameof(RightAxesPanelTemplate), typeof(ItemsPanelTemplate), typeof(SciChartSurface));

        private ZoomHistoryManager _zoomHistoryManager;

        public SciChartSurface()
        {
            YAxes.CollectionChanged += OnYAxesCollectionChanged;
            // Stands for the first render pass: the viewport manager sets the axis ranges once.
            Loaded += (sender, e) => InvalidateElement();
        }

        /// <summary>
        /// The stand-in accepts no key as valid and keeps none; the surface draws nothing either way.
        /// </summary>
        public static void SetRuntimeLicenseKey(string key)
        {
        }

        public IAxis XAxis
        {
            get => (IAxis)GetValue(XAxisProperty);
            set => SetValue(XAxisProperty, value);
        }

        public ObservableCollection<IAxis> YAxes { get; } = new ObservableCollection<IAxis>();

        /// <summary>
        /// The series view models (each with its data series and YAxisId).
        /// </summary>
        public IEnumerable RenderableSeries
        {
            get => (IEnumerable)GetValue(RenderableSeriesProperty);
            set => SetValue(RenderableSeriesProperty, value);
        }

        /// <summary>
        /// The annotation view models.
        /// </summary>
        public IEnumerable Annotations
        {
            get => (IEnumerable)GetValue(AnnotationsProperty);
            set => SetValue(AnnotationsProperty, value);
        }

        public DefaultViewportManager ViewportManager
        {
            get => (DefaultViewportManager)GetValue(ViewportManagerProperty);
            set => SetValue(ViewportManagerProperty, value);
        }

        public ChartModifierBase ChartModifier
        {
            get => (ChartModifierBase)GetValue(ChartModifierProperty);
            set => SetValue(ChartModifierProperty, value);
        }

        public ItemsPanelTemplate LeftAxesPanelTemplate
        {
            get => (ItemsPanelTemplate)GetValue(LeftAxesPanelTemplateProperty);
            set => SetValue(LeftAxesPanelTemplateProperty, value);
        }

        public ItemsPanelTemplate RightAxesPanelTemplate
        {
            get => (ItemsPanelTemplate)GetValue(RightAxesPanelTemplateProperty);
            set => SetValue(RightAxesPanelTemplateProperty, value);
        }

        public ZoomStates ZoomState { get; set; }

        public ZoomHistoryManager ZoomHistoryManager
        {
            get => _zoomHistoryManager;
            set
            {
                _zoomHistoryManager = value;
                if (_zoomHistoryManager != null)
                {
                    _zoomHistoryManager.ParentSurface = this;
                }
            }
        }

        /// <summary>
        /// Lets the viewport manager compute the X and Y visible ranges, as a render pass would.
        /// </summary>
        public void InvalidateElement()
        {
            // In SciChart, InvalidateElement asks for a redraw that runs later. This stub instead
            // sets the ranges at once on the calling thread and draws nothing. A Y axis whose
            // manager returns null keeps its old range.
            if (ViewportManager == null || XAxis == null)
            {
                return;
            }
            XAxis.VisibleRange = ViewportManager.CalculateNewXAxisRange(XAxis);
            foreach (var yAxis in YAxes)
            {
                yAxis.VisibleRange = ViewportManager.CalculateNewYAxisRange(yAxis, new RenderPassInfo()) ?? yAxis.VisibleRange;
            }
        }

        /// <summary>
        /// Sets every axis that has data to the full extent of that data.
        /// </summary>
        public void ZoomExtents()
        {
            var axes = new List<IAxis>(YAxes) { XAxis };
            foreach (var axis in axes)
            {
                var maximumRange = axis?.GetMaximumRange();
                if (maximumRange != null)
                {
                    axis.VisibleRange = maximumRange;
                }
            }
            ZoomState = ZoomStates.UnZoomed;
        }

        internal void OnAxisVisibleRangeChanged(AxisCore axis, IRange oldRange)
        {
            if (ReferenceEquals(axis, XAxis))
            {
                ZoomHistoryManager?.Record(oldRange);
            }
        }

        private void Host(object axis)
        {
            if (axis is AxisCore axisCore)
            {
                axisCore.ParentSurface = this;
                AddLogicalChild(axisCore);
            }
        }

        private void OnYAxesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var axis in e.NewItems ?? new List<IAxis>())
            {
                Host(axis);
            }
        }

        private static void OnXAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SciChartSurface)d).Host(e.NewValue);
        }

        private static void OnViewportManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DefaultViewportManager)e.NewValue)?.AttachSciChartSurface((SciChartSurface)d);
        }
    }

    /// <summary>
    /// Overview strip: follows a parent axis and shows one series with its annotations; draws nothing.
    /// </summary>
    public class SciChartOverview : Control
    {
        public static readonly DependencyProperty ParentAxisProperty = DependencyProperty.Register(nameof(ParentAxis), typeof(IAxis), typeof(SciChartOverview));
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register(nameof(RenderableSeries), typeof(object), typeof(SciChartOverview));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Color), typeof(SciChartOverview));
        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(nameof(Annotations), typeof(IEnumerable), typeof(SciChartOverview));

        public IAxis ParentAxis
        {
            get => (IAxis)GetValue(ParentAxisProperty);
            set => SetValue(ParentAxisProperty, value);
        }

        public object RenderableSeries
        {
            get => GetValue(RenderableSeriesProperty);
            set => SetValue(RenderableSeriesProperty, value);
        }

        public Color Stroke
        {
            get => (Color)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public IEnumerable Annotations
        {
            get => (IEnumerable)GetValue(AnnotationsProperty);
            set => SetValue(AnnotationsProperty, value);
        }
    }
}

namespace SciChart.Charting.ViewportManagers
{
    using SciChart.Charting.Visuals;

    public class DefaultViewportManager
    {
        private ISciChartSurface _parentSurface;

        public virtual void AttachSciChartSurface(ISciChartSurface scs)
        {
            _parentSurface = scs;
        }

        public IRange CalculateNewXAxisRange(IAxis xAxis)
        {
            return OnCalculateNewXRange(xAxis);
        }

        public IRange CalculateNewYAxisRange(IAxis yAxis, RenderPassInfo renderPassInfo)
        {
            return OnCalculateNewYRange(yAxis, renderPassInfo);
        }

        /// <summary>
        /// The duration is ignored in this stub, so the surface jumps to its full extents at once,
        /// whereas SciChart animates the ranges over that time.
        /// </summary>
        public void AnimateZoomExtents(TimeSpan duration)
        {
            _parentSurface?.ZoomExtents();
        }

        /// <summary>
        /// Only ZoomToFit has an effect in this stub. The other modes do nothing here, while
        /// SciChart still redraws the surface for them.
        /// </summary>
        public void InvalidateParentSurface(RangeMode rangeMode)
        {
            if (rangeMode == RangeMode.ZoomToFit)
            {
                _parentSurface?.ZoomExtents();
            }
        }

        /// <summary>
        /// Keeps the range the axis shows.
        /// </summary>
        protected virtual IRange OnCalculateNewXRange(IAxis xAxis)
        {
            // SciChart's default manager can return an auto-fitted range when the axis
            // auto-ranges. This stub always returns the current visible range, so new data moves
            // no axis unless ZoomExtents is called.
            return xAxis.VisibleRange;
        }

        protected virtual IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo)
        {
            // As for X, the Y axis keeps its visible range here, with none of the auto-ranging
            // that SciChart's default manager does.
            return yAxis.VisibleRange;
        }
    }
}

namespace SciChart.Charting.HistoryManagers
{
    using SciChart.Charting.Visuals;

    /// <summary>
    /// Keeps the X ranges the surface left and restores them on Undo and Redo.
    /// </summary>
    public class ZoomHistoryManager
    {
        private readonly Stack<IRange> _undoRanges = new Stack<IRange>();
        private readonly Stack<IRange> _redoRanges = new Stack<IRange>();
        private bool _isRestoring;

        internal SciChartSurface ParentSurface { get; set; }

        public void Undo()
        {
            Restore(_undoRanges, _redoRanges);
        }

        public void Redo()
        {
            Restore(_redoRanges, _undoRanges);
        }

        internal void Record(IRange previousRange)
        {
            if (_isRestoring || previousRange == null)
            {
                return;
            }
            _undoRanges.Push(previousRange);
            _redoRanges.Clear();
        }

        private void Restore(Stack<IRange> from, Stack<IRange> to)
        {
            if (from.Count == 0 || ParentSurface?.XAxis == null)
            {
                return;
            }
            to.Push(ParentSurface.XAxis.VisibleRange);
            _isRestoring = true;
            ParentSurface.XAxis.VisibleRange = from.Pop();
            _isRestoring = false;
        }
    }
}
