// Stand-in for the SciChart chart library (a renderer that is not rebuilt): data series that keep appended points.
using System;
using System.Collections.Generic;
using System.Linq;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.DataSeries
{
    public enum RangeMode { ZoomToFit }

    public interface IDataSeries
    {
        string SeriesName { get; set; }
        int Count { get; }
        IRange XRange { get; }
        void Clear();
        IRange GetWindowedYRange(IRange xRange);
    }

    public class DataSeries<TX, TY> : IDataSeries
        where TX : IComparable
        where TY : IComparable
    {
        private readonly List<TX> _xValues = new List<TX>();
        private readonly List<TY> _yValues = new List<TY>();

        public string SeriesName { get; set; }

        /// <summary>
        /// When set, appending beyond this many points drops the oldest ones.
        /// </summary>
        public int? FifoCapacity { get; set; }

        public int Count => _xValues.Count;
        public IList<TX> XValues => _xValues;
        public IList<TY> YValues => _yValues;

        public TX XMax => _xValues.Count > 0 ? _xValues.Max() : default;

        /// <summary>
        /// 0..0 while the series is empty.
        /// </summary>
        public IRange XRange => _xValues.Count > 0 ? new DoubleRange(Convert.ToDouble(_xValues.Min()), Convert.ToDouble(_xValues.Max())) : new DoubleRange(0, 0);

        public void Append(IEnumerable<TX> xValues, IEnumerable<TY> yValues)
        {
            _xValues.AddRange(xValues);
            _yValues.AddRange(yValues);
            if (FifoCapacity.HasValue && _xValues.Count > FifoCapacity.Value)
            {
                var dropped = _xValues.Count - FifoCapacity.Value;
                _xValues.RemoveRange(0, dropped);
                _yValues.RemoveRange(0, dropped);
            }
        }

        public void Clear()
        {
            _xValues.Clear();
            _yValues.Clear();
        }

        /// <summary>
        /// Y extent of the points whose X lies in xRange (ends included); 0..0 when there are none.
        /// </summary>
        public IRange GetWindowedYRange(IRange xRange)
        {
            var yValues = new List<double>();
            for (int i = 0; i < _xValues.Count; i++)
            {
                var x = Convert.ToDouble(_xValues[i]);
                if (x >= xRange.Min && x <= xRange.Max)
                {
                    yValues.Add(Convert.ToDouble(_yValues[i]));
                }
            }
            return yValues.Count > 0 ? new DoubleRange(yValues.Min(), yValues.Max()) : new DoubleRange(0, 0);
        }
    }

    public class XyDataSeries<TX, TY> : DataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
    }
}
