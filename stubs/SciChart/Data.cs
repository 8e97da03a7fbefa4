// Stand-in for the SciChart chart library (a renderer that is not rebuilt): ranges and point series.
using System;
using System.Collections.Generic;

namespace SciChart.Data.Model
{
    public enum RangeClipMode { MinMax }

    public interface IRange
    {
        double Min { get; }
        double Max { get; }
        DoubleRange AsDoubleRange();
        IRange GrowBy(double minFraction, double maxFraction);
        IRange ClipTo(IRange maximumRange, RangeClipMode clipMode);
    }

    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; set; }
        public double Max { get; set; }
        public double Diff => Max - Min;

        /// <summary>
        /// Returns a copy, so changing it leaves this range as it is.
        /// </summary>
        public DoubleRange AsDoubleRange()
        {
            return new DoubleRange(Min, Max);
        }

        /// <summary>
        /// Widens each end by its fraction of the width: 0..10 grown by 0.1, 0.1 gives -1..11.
        /// </summary>
        public IRange GrowBy(double minFraction, double maxFraction)
        {
            return new DoubleRange(Min - Diff * minFraction, Max + Diff * maxFraction);
        }

        /// <summary>
        /// Clips this range in place to the maximum range and returns it.
        /// </summary>
        public IRange ClipTo(IRange maximumRange, RangeClipMode clipMode)
        {
            Min = Math.Max(Min, maximumRange.Min);
            Max = Math.Min(Max, maximumRange.Max);
            return this;
        }
    }

    public class Values<T> : List<T>
    {
        public Values(T[] items) : base(items)
        {
        }
    }

    public interface IPointSeries
    {
        int Count { get; }
        Values<double> XValues { get; }
        Values<double> YValues { get; }
        Values<int> Indexes { get; }
    }

    public class Point2DSeries : IPointSeries
    {
        public Point2DSeries(Values<double> xValues, Values<double> yValues, Values<int> indexes)
        {
            XValues = xValues;
            YValues = yValues;
            Indexes = indexes;
        }

        public int Count => XValues.Count;
        public Values<double> XValues { get; }
        public Values<double> YValues { get; }
        public Values<int> Indexes { get; }
    }
}
