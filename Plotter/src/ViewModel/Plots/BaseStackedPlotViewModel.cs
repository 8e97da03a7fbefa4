/*
 * Base view model for a vertical stack of chart surfaces that share one X range. Each plot index
 * owns one Y axis, named from that index, and one group of channels. NumberOfCharts is set first
 * so the derived class creates the plots. ApplyChannelstoChart is then called once per plot index:
 * it builds one data series per channel, sets up that plot's Y axis and adds its legend. Update
 * later appends samples to those series in creation order, so XyDataSeriesList and Channels must
 * stay in step. The X visible range is synced both ways with every plot, and the Y axis methods
 * switch between auto range, stored per-plot bounds and one-off rescaling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

using Plotter.Events;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;

namespace Plotter.ViewModel.Plots
{
    public abstract class BaseStackedPlotViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Multiplied by each channel's sample rate to size that series' FIFO. Zero or negative,
        /// including the default -1, leaves series unbounded.
        /// </summary>
        public int CachedDataLength { get; set; } = -1;

        /// <summary>
        /// Initial Y range per plot index. It is recorded once in InitializeYAxis and read by
        /// GoToYBounds to restore the axis.
        /// </summary>
        private readonly Dictionary<int, DoubleRange> _yAxesBounds;
        /// <summary>
        /// Counts calls to ApplyChannelstoChart, not channels. It is used only as a suffix in
        /// series names.
        /// </summary>
        protected int _channelCount;
        private IRange _xAxisVisibleRange;

        /// <summary>
        /// Derived classes create the plots in the setter, so it must be set before any plot index
        /// is used.
        /// </summary>
        public abstract int NumberOfCharts { get; set; }
        
        public BaseStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager)
        {
            _channelCount = 0;
            PlotTitle = plotTitle;
            _yAxesBounds = new Dictionary<int, DoubleRange>();
            Channels = new Dictionary<int, List<ChannelPlotterViewModel>>();
            Name = name;
            Plots = new ObservableCollection<SingleSurfacePlotViewModel>();
            ViewportManager = viewportManager;
            XyDataSeriesList = new List<XyDataSeries<double, double>>();
        }

        // -- Events -- //
        public event EventHandler<FullScreenEvent> FullScreenEvent;

        // -- Properties -- //
        public List<IAnnotationViewModel> Annotations
        {
            // Builds a new flat list on every read, as RenderableSeries and YAxes also do, so
            // adding to the returned list does not reach any plot.
            get
            {
                var annotations = new List<IAnnotationViewModel>();
                foreach (var plot in Plots)
                {
                    foreach (var annotation in plot.Annotations)
                    {
                        annotations.Add(annotation);
                    }
                }

                return annotations;
            }
        }

        public Dictionary<int, List<ChannelPlotterViewModel>> Channels { get; }
        public string Name { get; }
        public ObservableCollection<SingleSurfacePlotViewModel> Plots { get; }
        public string PlotTitle { get; }

        public List<TaltarexChannelRenderableSeriesViewModel> RenderableSeries
        {
            get
            {
                var renderableSeriesViewModels = new List<TaltarexChannelRenderableSeriesViewModel>();
                foreach (var plot in Plots)
                {
                    foreach (var rSeries in plot.RenderableSeriesViewModels)
                    {
                        renderableSeriesViewModels.Add(rSeries);
                    }
                }

                return renderableSeriesViewModels;
            }
        }

        public View.Plots.BaseStackedPlot View { get; protected set; } // to be populated in derived classes

        public List<XyDataSeries<double, double>> XyDataSeriesList { get; protected set; }

        public CustomViewportManager ViewportManager { get; }

        public IRange XAxisVisibleRange
        {
            get => _xAxisVisibleRange;
            set
            {
                // Reference comparison. When a plot echoes back the range this object just pushed
                // to it, OnPlotPropertyChanged calls in with the same object, and this check stops
                // the loop.
                if (_xAxisVisibleRange != value)
                {
                    SetProperty(ref _xAxisVisibleRange, value);
                    foreach (var plot in Plots)
                    {
                        plot.XAxisVisibleRange = _xAxisVisibleRange;
                    }
                }
            }
        }

        public List<NumericAxis> YAxes
        {
            get
            {
                var yAxes = new List<NumericAxis>();
                foreach (var plot in Plots)
                {
                    foreach (var yAxis in plot.YAxes)
                    {
                        yAxes.Add(yAxis);
                    }
                }

                return yAxes;
            }
        }

        // -- Methods -- //
        public abstract void AddAllPlotsToStack();

        public void AddAnnotation(int plotIndex, IAnnotationViewModel annotation)
        {
            // The annotation is bound to this plot's Y axis id before the derived class places it.
            annotation.YAxisId = GetYAxisId(plotIndex);
            AddAnnotationToPlot(plotIndex, annotation);
        }

        public void ApplyColortoChannel(int channel, string color)
        {
            var curColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(color);
            foreach (var renderableSeries in RenderableSeries)
            {
                // Matches on ChannelIndex, so every series of that channel across all plots is
                // recolored, and its legend labels below get the same color.
                if (renderableSeries.ChannelIndex == channel)
                {
                    renderableSeries.Stroke = curColor;
                }
            }

            foreach (var annotation in Annotations.Where(annotation => annotation is PlotLegendViewModel))
            {
                foreach (var legend in ((PlotLegendViewModel)annotation).LegendLabels)
                {
                    if (legend.ChannelIndex == channel)
                    {
                        legend.Color = new SolidColorBrush(curColor);
                    }
                }
            }
        }

        public void ApplyChannelstoChart(int plotIndex, List<ChannelPlotterViewModel> channels)
        {
            // Dictionary.Add throws if this plot index already has channels, so each index can be
            // applied only once until ClearReferences empties Channels.
            Channels.Add(plotIndex, channels);
            var renderableSeriesVMs = new List<TaltarexChannelRenderableSeriesViewModel>();

            foreach (var channel in channels)
            {
                // Example: a rate of 1000 with CachedDataLength 10 caps the series at 10000 points
                // and drops the oldest beyond that. The rate is cast to int before the multiply.
                int? fifoCapacity = CachedDataLength <= 0 ? (int?)null : (int)channel.SampleRate * CachedDataLength;

                // All series made in one call share the same suffix; on the third call the names
                // end in -ch2.
                var series = new XyDataSeries<double, double>
                {
                    SeriesName = $"{channel.ChannelName}-ch{_channelCount}",
                    FifoCapacity = fifoCapacity
                };
                // Appended in creation order. Update walks Channels in the same order and picks
                // series by position.
                XyDataSeriesList.Add(series);

                // Every new series starts in one fixed default color; ApplyColortoChannel changes
                // it later.
                var renderableSeriesViewModel = new TaltarexChannelRenderableSeriesViewModel
                {
                    ChannelIndex = channel.ChannelIndex,
                    YAxisId = GetYAxisId(plotIndex),
                    StrokeThickness = 1,
                    Stroke = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#E9FF67"),
                    DataSeries = series
                };
                renderableSeriesVMs.Add(renderableSeriesViewModel);
            }

            // Series go in before InitializeYAxis configures the axis. The legend comes last,
            // through AddAnnotation, which ties it to this plot's Y axis.
            ApplyRenderableSeriesToPlot(plotIndex, renderableSeriesVMs);
            InitializeYAxis(plotIndex, channels);
            AddPlotLegend(plotIndex, channels);
            _channelCount++;
        }

        public void ClearAllSeriesData()
        {
            foreach (var renderableSeriesViewModel in RenderableSeries)
            {
                // Only the point data is cleared; series, axes and annotations stay in place.
                renderableSeriesViewModel.DataSeries.Clear();
            }

            ViewportManager.Reset();
        }

        public void ClearReferences()
        {
            // Handlers are detached and YAxes is read before Plots is cleared, because YAxes is
            // built from Plots and would be empty afterwards.
            foreach (var plot in Plots)
            {
                plot.FullScreen -= OnFullScreen;
                plot.PropertyChanged -= OnPlotPropertyChanged;
                plot.ClearReferences();
            }

            foreach (var yAxis in YAxes)
            {
                yAxis.MouseDoubleClick -= OnYAxisMouseDoubleClick;
            }

            Channels.Clear();
            Plots.Clear();
            XyDataSeriesList.Clear();
        }

        public void EnableYAutoScale()
        {
            foreach (var plot in Plots)
            {
                // Y dragging is turned off while the axes follow the data.
                plot.IsYDragEnabled = false;
            }
            foreach (var yAxis in YAxes)
            {
                yAxis.AutoRange = AutoRange.Always;
            }
        }

        public void GoToYBounds()
        {
            foreach (var plot in Plots)
            {
                plot.IsYDragEnabled = true;
            }
            foreach (var yAxis in YAxes)
            {
                // The plot index is parsed back from the axis id. Every axis must have been
                // through InitializeYAxis, or this lookup throws KeyNotFoundException.
                var yAxisBounds = _yAxesBounds[GetPlotIndexFromYAxisId(yAxis.Id)];
                // A new range is built from the stored bounds, so the stored entry stays as it is
                // for later calls.
                yAxis.VisibleRange = new DoubleRange(yAxisBounds.Min, yAxisBounds.Max);
                yAxis.AutoRange = AutoRange.Never;
            }
        }

        // One time auto scale to be used when user clicks on single plot y-axis
        public void QuickYAutoScale()
        {
            foreach (var yAxis in YAxes)
            {
                OneTimeAutoYScale(yAxis);
            }
        }

        public void Update(List<double>[] allData)
        {
            // Marks the viewport as live on the first update.
            if (!ViewportManager.IsCollecting)
            {
                ViewportManager.IsCollecting = true;
            }
            double[] xValues;
            double[] yValues;
            int i = 0;

            // Walks plots and channels in the order ApplyChannelstoChart filled XyDataSeriesList,
            // so i picks each channel's own series.
            foreach (var (plotIndex, channels) in Channels)
            {
                foreach (var channel in channels)
                {
                    // Incoming data is indexed by ChannelIndex, not by the channel's position
                    // within its plot.
                    var data = allData[channel.ChannelIndex];
                    xValues = new double[data.Count];
                    yValues = new double[data.Count];

                    var series = XyDataSeriesList[i];
                    // X continues from the last stored point, or from 0 for an empty series.
                    double seriesIndex = series.Count > 0 ? 
                        series.XValues[series.Count - 1] : 
                        0;

                    for (int j = 0; j < data.Count; j++)
                    {
                        // Each sample steps X by one sample period. With a last X of 2.0 and a
                        // rate of 100, three samples get 2.01, 2.02 and 2.03.
                        seriesIndex += 1 / channel.SampleRate;
                        xValues[j] = seriesIndex;
                        yValues[j] = data[j];
                    }

                    series.Append(xValues, yValues);
                    i++;
                }
            }
        }

        /// <summary>
        /// The three Contains checks run independently and in order. A selection containing both
        /// Left and Right ends on the right button, and Wheel afterwards turns drag panning off
        /// again.
        /// </summary>
        public void UpdatePanningInput(string panningSelection)
        {
            #region -- Mouse Wheel Panning --
            // the method is called regardless. thus these are to handle action types that require more support (left, right, wheel) 
            if (panningSelection.Contains("Left"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsZoomPanEnabled = true;
                    plot.ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
                    plot.MouseWheelZoomActionType = ActionType.Pan;
                }
            }
            if (panningSelection.Contains("Right"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsZoomPanEnabled = true;
                    plot.ZoomPanExecuteOn = ExecuteOn.MouseRightButton;
                    plot.MouseWheelZoomActionType = ActionType.Pan;
                }
            }
            if (panningSelection.Contains("Wheel"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsZoomPanEnabled = false;
                    plot.MouseWheelZoomXyDirection = XyDirection.XDirection;
                    plot.MouseWheelZoomActionType = ActionType.Zoom; // more widespread support    
                    plot.IsRubberZoomEnabled = true;
                }
            }
            #endregion -- end --
        }

        public void UpdatePanSelection(bool isPanSelected)
        {
            // Exactly one of Y drag and Y pan is on at a time.
            if (isPanSelected)
            {
                foreach (var plot in Plots)
                {
                    plot.IsYDragEnabled = false;
                    plot.IsYPanEnabled = true;
                }
            }
            else
            {
                foreach (var plot in Plots)
                {
                    plot.IsYDragEnabled = true;
                    plot.IsYPanEnabled = false;
                }
            }
        }

        /// <summary>
        /// Turning auto range off restores each plot's initial bounds rather than keeping the
        /// current view.
        /// </summary>
        public void UpdateYAutoScale(bool isAutoRange)
        {
            if (isAutoRange)
            {
                EnableYAutoScale();
            }
            else
            {
                GoToYBounds();
            }
        }

        public void UpdateZoomingInput(string zoomingSelection)
        {
            // Any selection without Wheel switches to rubber-band zoom, with the wheel panning
            // instead.
            if (zoomingSelection.Contains("Wheel"))
            {
                foreach (var plot in Plots)
                {
                    plot.IsMouseWheelZoomEnabled = true; // enables mouse input
                    plot.MouseWheelZoomActionType = ActionType.Zoom;
                    plot.IsRubberZoomEnabled = false; // disables drag zoom input
                }
            }
            else
            {
                foreach (var plot in Plots)
                {
                    plot.IsRubberZoomEnabled = true;
                    plot.MouseWheelZoomActionType = ActionType.Pan;
                }
            }
        }
        #region -- Static methods --
        public static void CopyContent(BaseStackedPlotViewModel stackedPlot, BaseStackedPlotViewModel stackedPlotCopy)
        {
            // Setting NumberOfCharts first creates the target plots that ApplyChannelstoChart
            // indexes into.
            stackedPlotCopy.NumberOfCharts = stackedPlot.NumberOfCharts;

            foreach (var (plotIndex, channels) in stackedPlot.Channels)
            {
                // The copy stores the same channel List instances as the source, not copies of
                // them.
                stackedPlotCopy.ApplyChannelstoChart(plotIndex, channels);
            }

            foreach (var rSeries in stackedPlot.RenderableSeries)
            {
                // Color.ToString gives a #AARRGGBB string that ApplyColortoChannel can parse back.
                stackedPlotCopy.ApplyColortoChannel(rSeries.ChannelIndex, rSeries.Stroke.ToString());
            }
        }
        #endregion
        #region -- Protected methods --
        protected SingleSurfacePlotViewModel AddPlotToStack(int plotIndex,
                                                            XyDirection zoomPanXyDirection,
                                                            bool isRubberZoomXAxisOnly,
                                                            bool isZoomExtentsEnabled,
                                                            bool isCursorModifierEnabled)
        {
            // Each new plot starts from the stack's current X range and the shared viewport
            // manager.
            var plotViewModel = new SingleSurfacePlotViewModel(plotIndex,
                                                               zoomPanXyDirection,
                                                               isRubberZoomXAxisOnly,
                                                               isZoomExtentsEnabled,
                                                               isCursorModifierEnabled,
                                                               this)
            {
                ViewportManager = ViewportManager,
                XAxisVisibleRange = XAxisVisibleRange
            };
            
            // These subscriptions are removed again in ClearReferences.
            plotViewModel.FullScreen += OnFullScreen;
            plotViewModel.PropertyChanged += OnPlotPropertyChanged;
            // Only the first plot in the stack gets the title annotation.
            if (Plots.Count == 0)
            {
                plotViewModel.Annotations.Add(new PlotTitleViewModel(PlotTitle));
            }
            Plots.Add(plotViewModel);
            return plotViewModel;
        }

        protected abstract void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation);

        protected abstract void ApplyRenderableSeriesToPlot(int plotIndex, List<TaltarexChannelRenderableSeriesViewModel> renderableSeriesList);
        
        protected NumericAxis CreateNewYAxis(int plotIndex)
        {
            // The Id ties series and annotations to this axis. GetPlotIndexFromYAxisId later reads
            // the plot index back from it.
            return new NumericAxis
            {
                Id = GetYAxisId(plotIndex),
                Width = 45,
                FontSize = 8,
                TitleFontSize = 8,
                DrawLabels = true,
                AxisAlignment = AxisAlignment.Left,
                DrawMinorGridLines = false,
                DrawMinorTicks = false,
                DrawMajorGridLines = false,
                DrawMajorBands = false,
                DrawMajorTicks = false
            };
        }

        protected abstract PlotLegendViewModel CreateNewPlotLegend(int plotIndex);
        #endregion
        #region -- Private methods -- 
        private void AddPlotLegend(int plotIndex, List<ChannelPlotterViewModel> channels)
        {
            var legend = CreateNewPlotLegend(plotIndex);
            foreach (var channel in channels)
            {
                legend.LegendLabels.Add(new PlotLegendChannelLabelViewModel(channel.ChannelIndex, channel.ChannelName));
            }
            AddAnnotation(plotIndex, legend);
        }

        /// <summary>
        /// The first range stored for a plot index wins; later calls for the same index leave it
        /// unchanged.
        /// </summary>
        private void AddYAxisBounds(int plotIndex, DoubleRange range)
        {
            if (_yAxesBounds.Count == 0)
            {
                _yAxesBounds.Add(plotIndex, range);
            }
            else
            {
                var alreadyAdded = false;
                foreach (var (index, r) in _yAxesBounds)
                {
                    if (index == plotIndex)
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded)
                {
                    _yAxesBounds.Add(plotIndex, range);
                }
            }
        }

        private string GetYAxisId(int plotIndex)
        {
            // GetPlotIndexFromYAxisId strips this five-character prefix, so yAxis3 maps back to 3.
            return $"yAxis{plotIndex}";
        }

        private void InitializeYAxis(int plotIndex, List<ChannelPlotterViewModel> channels)
        {
            DoubleRange yAxisRange;
            // Only the first channel decides the range. These cases run from just below zero up to
            // YAxisRange, while all others are symmetric. With YAxisRange 5 that is -0.001 to 5
            // versus -5 to 5. An empty channels list throws here.
            if (channels[0].SensorType == 20 || channels[0].SensorType == -1 ||
                channels[0].ChannelType == "RMS")
            {
                yAxisRange = new DoubleRange(-0.001, channels[0].YAxisRange);
            }
            else
            {
                yAxisRange = new DoubleRange(channels[0].YAxisRange * -1, channels[0].YAxisRange);
            }

            foreach (var yAxis in YAxes)
            {
                // If no axis has this id, nothing is configured and no bounds are stored.
                if (yAxis.Id == GetYAxisId(plotIndex))
                {
                    yAxis.Name = GetYAxisId(plotIndex) + channels[0].ChannelType.ToString();
                    yAxis.AxisTitle = channels[0].units.ToString();
                    yAxis.AutoRange = AutoRange.Never;
                    yAxis.VisibleRange = yAxisRange;
                    yAxis.TextFormatting = "g4";
                    yAxis.CursorTextFormatting = "n4";
                    yAxis.MouseDoubleClick += OnYAxisMouseDoubleClick;
                    // A separate range object is stored, not the one handed to the axis.
                    AddYAxisBounds(plotIndex, new DoubleRange(yAxisRange.Min, yAxisRange.Max));
                    break;
                }
            }
        }

        private int GetPlotIndexFromYAxisId(string yAxisId)
        {
            // Drops the five characters of the yAxis prefix and parses the rest; an id without a
            // number after it throws.
            return int.Parse(yAxisId.Remove(0, 5));
        }

        private void OneTimeAutoYScale(NumericAxis yAxis)
        {
            // With no series on the axis, the range falls back to 0 to 0.
            double max = 0;
            double min = 0;
            var i = 0;
            // Series are matched to the axis by YAxisId. The first one sets min and max, and the
            // rest can only widen them.
            foreach (var visibleRenderableSeries in RenderableSeries.Where(flrs => flrs.YAxisId.Equals(yAxis.Id)))
            {
                // min/max based on visible x range
                var yRange = visibleRenderableSeries.DataSeries.GetWindowedYRange(XAxisVisibleRange);

                if (i == 0)
                {
                    min = (double)yRange.Min;
                    max = (double)yRange.Max;
                }
                else
                {
                    if ((double)yRange.Min < min)
                    {
                        min = (double)yRange.Min;
                    }
                    if ((double)yRange.Max > max)
                    {
                        max = (double)yRange.Max;
                    }
                }
                i++;
            }
            yAxis.VisibleRange = new DoubleRange(min, max);
        }

        private void OnPlotPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var plotViewModel = sender as SingleSurfacePlotViewModel;
            // Only X range changes are forwarded; the setter then pushes the new value to the
            // other plots.
            if (e.PropertyName == nameof(XAxisVisibleRange))
            {
                XAxisVisibleRange = plotViewModel.XAxisVisibleRange;
            }
        }

        protected void OnYAxisMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The double-clicked axis rescales to the data inside the current X window.
            OneTimeAutoYScale(sender as NumericAxis);
        }

        private void OnFullScreen(object sender, FullScreenEvent e)
        {
            // Full-screen requests from a plot are raised again with this stack as the sender.
            FullScreenEvent?.Invoke(this, e);
        }
        #endregion
    }
}
