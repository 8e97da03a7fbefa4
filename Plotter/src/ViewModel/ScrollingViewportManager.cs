/*
 * Keeps the chart's X axis on a fixed-width window that jumps forward in whole-window steps as
 * data grows, and can pin each Y axis to a range symmetric about zero, chosen by axis id. The
 * surface is stored on attach, and on each X recalculation its zoom state decides whether to snap
 * to the newest window, adopt the user's zoom width, or freeze the view. The public flags
 * collecting, scrolling and YAxisLock are shared state that other code can change between render
 * passes.
 */
using PelsaLia;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals;
using SciChart.Data.Model;
using System;
using System.Linq;
using System.Windows.Threading;
using SciChart.Charting.ViewportManagers;

namespace Plotter.ViewModel
{
	public class ScrollingViewportManager : DefaultViewportManager
	{
		public double _windowSize;
		public DoubleRange mainYRange;
		public DoubleRange accYRange;
		public DoubleRange gyroYRange;

		/// <summary>
		/// Index of the current window, equal to floor(data maximum / window size).
		/// </summary>
		public int _interval;
		public bool scrolling=true;
		public bool YAxisLock = true;
		public bool collecting = true;


        public ScrollingViewportManager()
        {


        }
        public ScrollingViewportManager(double windowSize, int interval)
        {
			_windowSize = windowSize;
			_interval = interval;

		}
		public ScrollingViewportManager(double windowSize, int interval, double main)
		{
			_windowSize = windowSize;
			_interval = interval;			
			// Symmetric about zero, so main = 5 gives [-5, 5]; ranges a constructor does not set
			// stay null.
			mainYRange = new DoubleRange(main * -1, main);
		}
		public ScrollingViewportManager(double windowSize, int interval, double main, double acc)
        {
			_windowSize = windowSize;
			_interval = interval;
			mainYRange = new DoubleRange(main * -1, main);
			accYRange = new DoubleRange(acc * -1, acc);

		}
		public ScrollingViewportManager(double windowSize, int interval, double main, double acc, double gyro)
		{
			_windowSize = windowSize;
			_interval = interval;
			mainYRange = new DoubleRange(main * -1, main);
			accYRange = new DoubleRange(acc * -1, acc);
			gyroYRange = new DoubleRange(gyro * -1, gyro);

		}
		public override void AttachSciChartSurface(ISciChartSurface scs)
		{
			base.AttachSciChartSurface(scs);			
			// The X range calculation reads ZoomState from this surface, so it depends on
			// attachment having happened first.
			ParentSurface = scs;			
		}		
		public ISciChartSurface ParentSurface { get; private set; }
		protected override IRange OnCalculateNewXRange(IAxis xAxis)
		{
			// When not collecting, the view is fixed at [0, window size].
			if (!collecting)
				return new DoubleRange(0, _windowSize);

			var current = xAxis.VisibleRange.AsDoubleRange();
			IRange newXRange;
			int newInterval;

			// During an active zoom drag the drag is ignored and the view snaps to the window
			// holding the newest data, which also turns scrolling back on.
			if (ParentSurface.ZoomState == ZoomStates.UserZooming)
			{
				scrolling = true;
				// For example, window size 10 and data maximum 37 give last = 3 and the range [30,
				// 40].
				int last = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max / _windowSize));	

				_interval = last;
				var min = _interval * _windowSize;
				return new DoubleRange(min, min + _windowSize);

			}
			else if (ParentSurface.ZoomState == ZoomStates.UserZoomed && this.scrolling == true)
			{
				var max = current.Max;
				var min = current.Min;
				// The rounded width of the user's zoom, at least one unit, becomes the new window
				// size. An unchanged width means the zoom has settled, so scrolling stops.
				double cur = Math.Max(1, Math.Round(max - min, 0));

				if (cur == _windowSize)
				{
					scrolling = false;
					return current;
				}
				_windowSize = cur;
				// The new width is then used by the scrolling calculation below.
				base.AnimateZoomExtents(TimeSpan.FromMilliseconds(10));
			}

			if (!scrolling)
				return current;

			// The base result is kept unless the data has crossed into a new window.
			newXRange = base.OnCalculateNewXRange(xAxis);
			newInterval = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max/_windowSize));
			// For example, with window size 10, a maximum that grows from 39 to 40 moves the
			// interval from 3 to 4 and the range to [40, 50].
			if (newInterval != _interval)
			{
				_interval = newInterval;
				var start = _interval * _windowSize;
				newXRange = new DoubleRange(start, start + _windowSize);
			}						
			return newXRange;			
		}
		protected override IRange OnCalculateNewYRange(IAxis yAxis, SciChart.Charting.Services.RenderPassInfo renderPassInfo)
		{
			if (YAxisLock)
			{
				// Ids are matched by substring, and the first match wins, so an id containing both
				// "Row" and "acc" gets the main range.
				if (yAxis.Id.Contains("Row")||yAxis.Id.Contains("analog"))
					return mainYRange;				
				else if(yAxis.Id.Contains("acc"))
					return accYRange;				
				else if(yAxis.Id.Contains("gyro"))
					return gyroYRange;				
				return null;				
			}
			// When unlocked, each axis fits its full data range.
			return yAxis.GetMaximumRange().AsDoubleRange();		
		}
	}
}
