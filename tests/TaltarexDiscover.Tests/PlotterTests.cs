/*
 * Tests the plotter's metric calculator, the numbering of channels across component view models,
 * and how the viewport managers move and limit the live x-axis window. Small doubles stand in for
 * the chart surface, axis, channel and component: the surface only keeps its zoom state, the axis
 * reports its data range as the maximum range, and each fake component gets one channel per type
 * named after it. The viewport tests call CalculateNewXAxisRange repeatedly on the same manager,
 * so the range each call returns depends on the calls before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plotter.Model;
using Plotter.ViewModel;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using Xunit;

namespace TaltarexDiscover.Tests
{
    public class PlotterTests
    {
        [Fact]
        public void XRangeMetricsOfOneChannel()
        {
            // Square wave between 2 and 6: mean 4, AC-RMS 2, RMS sqrt(20), peak to peak 4.
            var result = new XRangeMetricsCalculator().UpdateMetricsForOneChannel("EMG-ch0", new double[] { 2, 6, 2, 6 });

            Assert.Equal("EMG-ch0", result.ChannelName);
            Assert.Equal(2.0, result.AC_RMS, 12);
            Assert.Equal(Math.Sqrt(20), result.RMS, 12);
            Assert.Equal(4.0, result.PK_PK, 12);
        }

        [Fact]
        public void ConfiguredChannelsAreNumberedAcrossComponents()
        {
            // A static counter shared by every component view model; reset so numbering starts at
            // 0 in this test.
            PlotterViewModel.channelIndex = 0;
            var first = new ComponentPlotterViewModel(new Component("EMG", "ACC"), 0);
            var second = new ComponentPlotterViewModel(new Component("EMG"), 1);

            Assert.Equal(new[] { 0, 1 }, first.allChannels.Select(c => c.ChannelIndex));
            // The second component carries on from 2 instead of starting again at 0.
            Assert.Equal(2, second.allChannels[0].ChannelIndex);
            // The ACC channel, named ACCZ, gets axis Z; the EMG channel gets no axis.
            Assert.Equal("Z", first._accViewModels[0].Axis);
            Assert.Null(first._emgViewModels[0].Axis);
        }

        [Fact]
        public void LiveViewportPagesToTheWindowHoldingTheNewestData()
        {
            var manager = new CustomViewportManager(10, 0) { IsCollecting = true };
            manager.AttachSciChartSurface(new Surface());
            var axis = new Axis { VisibleRange = new DoubleRange(0, 10), DataRange = new DoubleRange(0, 23.4) };

            // The first call keeps the window at 0 to 10.
            Assert.Equal(10, manager.CalculateNewXAxisRange(axis).Max);
            var range = manager.CalculateNewXAxisRange(axis);

            // The next call jumps to the ten-unit page holding the newest data: 23.4 lies between
            // 20 and 30.
            Assert.Equal(20, range.Min);
            Assert.Equal(30, range.Max);

            // A user zoom narrower than half a unit keeps a window of one unit.
            var scrolling = new ScrollingViewportManager(10, 0);
            scrolling.AttachSciChartSurface(new Surface { ZoomState = ZoomStates.UserZoomed });
            // The zoomed range is 0.3 wide, under half a unit.
            scrolling.CalculateNewXAxisRange(new Axis { VisibleRange = new DoubleRange(2, 2.3), DataRange = new DoubleRange(0, 23.4) });
            Assert.Equal(1, scrolling._windowSize);
        }

        [Fact]
        public void LiveZoomWiderThanTheCapIsShrunkAboutItsCentre()
        {
            var surface = new Surface();
            var manager = new CustomViewportManager(10, 0) { IsCollecting = true };
            manager.AttachSciChartSurface(surface);
            var axis = new Axis { VisibleRange = new DoubleRange(0, 40), DataRange = new DoubleRange(0, 50) };
            manager.CalculateNewXAxisRange(axis);
            surface.ZoomState = ZoomStates.Zoomed;

            // The 40-unit zoom is cut to 30 about its centre 20, giving 5 to 35, and the surface
            // is set back to unzoomed.
            var range = manager.CalculateNewXAxisRange(axis);

            Assert.Equal(5, range.Min);
            Assert.Equal(35, range.Max);
            Assert.Equal(30, manager.WindowSize);
            Assert.Equal(ZoomStates.UnZoomed, surface.ZoomState);
        }

        /// <summary>
        /// Only keeps the zoom state, so a test can set it and read back what the manager set.
        /// </summary>
        private class Surface : ISciChartSurface
        {
            public ZoomStates ZoomState { get; set; }
            public void ZoomExtents() { }
        }

        private class Axis : IAxis
        {
            public string Id => "x";
            public IRange VisibleRange { get; set; }
            public IRange DataRange { get; set; }
            public double ActualHeight => 0;
            public IRange VisibleRangeLimit => null;
            public RangeClipMode VisibleRangeLimitMode => RangeClipMode.MinMax;
            /// <summary>
            /// The data range doubles as the maximum range.
            /// </summary>
            public IRange GetMaximumRange() => DataRange;
        }

        private class Channel : IPlotterChannel
        {
            public string Name { get; set; }
            public int SensorType { get; set; }
            public double YaxisRange { get; set; }
            public double SampleRate { get; set; }
            public string Units { get; set; }
            public string ChannelType { get; set; }
            public string InternalName => Name;
            public bool DisplayChannel { get; set; }
        }

        private class Component : IPlotterComponent
        {
            // One channel per type, named after its type with a Z axis, e.g. "ACCZ".
            public Component(params string[] types)
            {
                Channels = types.Select(t => (IPlotterChannel)new Channel { Name = t + "Z", ChannelType = t }).ToList();
            }

            public string Name { get; set; }
            public int SensorId => 0;
            public string Mode { get; set; }
            public int Type { get; set; }
            public List<IPlotterChannel> Channels { get; set; }
        }
    }
}
