// Stand-in for the SciChart chart library (a renderer that is not rebuilt): axes that carry their ranges.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Data.Model;

namespace SciChart.Charting.Visuals.Axes
{
    /// <summary>
    /// SciChart's AutoRange also has Once, which is missing here, so only Always and Never can be
    /// set.
    /// </summary>
    public enum AutoRange { Always, Never }

    public enum AxisAlignment { Left }

    public interface IAxis
    {
        string Id { get; }
        IRange VisibleRange { get; set; }
        IRange DataRange { get; }
        double ActualHeight { get; }
        IRange VisibleRangeLimit { get; }
        RangeClipMode VisibleRangeLimitMode { get; }
        IRange GetMaximumRange();
    }

    public class AxisCore : Control, IAxis
    {
        public static readonly DependencyProperty VisibleRangeProperty = DependencyProperty.Register(nameof(VisibleRange), typeof(IRange), typeof(AxisCore),
            new PropertyMetadata(null, OnVisibleRangeChanged));

        public IRange VisibleRange
        {
            get => (IRange)GetValue(VisibleRangeProperty);
            set => SetValue(VisibleRangeProperty, value);
        }

        /// <summary>
        /// From Id down to VisibleRangeLimitMode these are plain properties in this stub, so they
        /// can be set but not used as binding targets, while SciChart declares them as dependency
        /// properties.
        /// </summary>
        public string Id { get; set; }
        public AxisAlignment AxisAlignment { get; set; }
        public double TitleFontSize { get; set; }
        public bool DrawLabels { get; set; }
        public bool DrawMinorGridLines { get; set; }
        public bool DrawMajorGridLines { get; set; }
        public bool DrawMinorTicks { get; set; }
        public bool DrawMajorTicks { get; set; }
        public bool DrawMajorBands { get; set; }
        public string AxisTitle { get; set; }
        public AutoRange AutoRange { get; set; }
        public string TextFormatting { get; set; }
        public string CursorTextFormatting { get; set; }
        public IRange VisibleRangeLimit { get; set; }
        public RangeClipMode VisibleRangeLimitMode { get; set; }

        /// <summary>
        /// The surface hosting this axis, set when it is added there.
        /// </summary>
        internal SciChartSurface ParentSurface { get; set; }

        /// <summary>
        /// Extent of the data drawn against this axis (X of every series for the X axis, Y of the series
        /// with this YAxisId otherwise); null while there is none.
        /// </summary>
        public IRange DataRange
        {
            get
            {
                DoubleRange range = null;
                foreach (var series in ParentSurface?.RenderableSeries?.OfType<LineRenderableSeriesViewModel>() ?? Enumerable.Empty<LineRenderableSeriesViewModel>())
                {
                    if (series.DataSeries == null || series.DataSeries.Count == 0)
                    {
                        continue;
                    }
                    var seriesRange = ReferenceEquals(ParentSurface.XAxis, this) ? series.DataSeries.XRange
                        : series.YAxisId == Id ? series.DataSeries.GetWindowedYRange(series.DataSeries.XRange) : null;
                    if (seriesRange != null)
                    {
                        range = range == null ? seriesRange.AsDoubleRange()
                            : new DoubleRange(Math.Min(range.Min, seriesRange.Min), Math.Max(range.Max, seriesRange.Max));
                    }
                }
                return range;
            }
        }

        public IRange GetMaximumRange()
        {
            return DataRange;
        }

        /// <summary>
        /// Only the hosting surface is told of the change. SciChart's axes also raise a
        /// VisibleRangeChanged event, which this stub does not declare.
        /// </summary>
        private static void OnVisibleRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (AxisCore)d;
            axis.ParentSurface?.OnAxisVisibleRangeChanged(axis, (IRange)e.OldValue);
        }
    }

    public class NumericAxis : AxisCore
    {
    }
}
