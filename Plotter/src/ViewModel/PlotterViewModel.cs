using Plotter.Events;
using Plotter.Model;
using Plotter.View;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.PlotControls;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Plotter.ViewModel
{
    public class PlotterViewModel : PropertyChangedBase
    {
        #region Member variables
       
        /// <summary>
        /// The amount of data that will be cached during live mode for all channels.
        /// </summary>
        private const int LIVE_CACHED_DATA_LENGTH = -1;
        /// <summary>
        /// The amount of data that will be cached during post mode for all channels.
        /// </summary>
        private const int POST_CACHED_DATA_LENGTH = -1;
        /// <summary>
        /// An instance of the custom stacked polt viewmodel that is used to create the
        /// visualization during live mode.
        /// </summary>
        public List<CustomStackedPlotViewModel> customPlots;
        
        /// <summary>
        /// The list of <see cref="IPlotterComponent"/> that will be used to create the visualization diagram viewmodels.
        /// All of the plot viewmodels that make up the visualization last update an instance of these. 
        /// </summary>
        public List<IPlotterComponent> components = new List<IPlotterComponent>();
        /// <summary>
        /// A list of all of the components' plotter viewmodels that make up the visualization.
        /// </summary>
        public List<ComponentPlotterViewModel> componentPlotterViewModels = new List<ComponentPlotterViewModel>();
        /// <summary>
        /// The this dictionary hold the event key and time stored as a string. 
        /// </summary>
        public Dictionary<string, double> eventIndicators = new Dictionary<string, double>();
        /// <summary>
        /// This dictionary holds the binding used for y axis for every type of bl channel. 
        /// </summary>
        public Dictionary<string, Binding> channelTypeBindings = new Dictionary<string, Binding>();
        /// <summary>
        /// A custom panel for current x frame toggle
        /// </summary>
        public CurrentFrameControl currentFrameControl = new CurrentFrameControl();
     
        /// <summary>
        /// An instance of a custom horizontal stacked plot viewmodel that is used to create the
        /// visualization during post mode when data is passed in from the plotter transformer pipeline.
        /// </summary>
        public List<CustomStackedPlotViewModel> customPlotsPost;

        public static string METRICS_X_START_LABEL = "X1";
        public static string METRICS_X_END_LABEL = "X2";
       
         /// <summary>
        /// A private backing field representing the mode of the plot. This contains all of the logic
        /// for state dependent rendering configurations of the visualization. 
        /// </summary>
        public PlotMode _plotmode;
        /// <summary>
        /// Normal is the live plot mode.
        /// </summary>
        public static class Mode
        {
            public const PlotMode Normal = PlotMode.Collection;
        }
        public static int channelIndex = 0;
        
        /// <summary>
        /// The view that is being implemented 
        /// </summary>
        public PlotView plotView;

        private double _currentXFrame;
        private double _metricsXStart;
        private double _metricsXEnd;
        private XRangeMetricsCalculator metricsCalculator = new XRangeMetricsCalculator();
        private int _metricsXStartIndex;
        private int _metricsXEndIndex;
        private bool metricsXStartSet;
        private bool metricsXEndSet;
        private bool metricsOnCooldown;
        private int metricsCooldownTime_ms;
        
        /// <summary>
        /// The window that contains the container for the fixed x axis overview.
        /// </summary>
        private PlotControls.OverviewViewModel OverviewViewModel;
        private CustomPlotsControlPanelViewModel _plotsControlPanel;

        #endregion Member variables

        #region Constructors

        /// <summary>
        /// Used to set the license key for SciChart before any visualizations are created.
        /// </summary>
        public PlotterViewModel()
        {
            SciChart.Charting.Visuals.SciChartSurface.SetRuntimeLicenseKey("YOUR-SCICHART-RUNTIME-LICENSE-KEY");
        }

        /// <summary>
        /// Effectively a destructor of the visualization model, severs all view references and event handlers of the current 
        /// plots control panel model, attached to the currently bound control panel instance.
        /// </summary>
        CustomPlotsControlPanelViewModel PlotsControlPanel
        {
            get
            {
                return _plotsControlPanel;
            }
            // Setting a new panel unhooks the old one from every viewport manager before replacing
            // it, so stale panels get no further window or collection events.
            set
            {
                if (_plotsControlPanel != null)
                {
                    _plotsControlPanel?.RemoveReferences();
                    // Null plot lists are treated as empty.
                    foreach (var plot in customPlots ?? new List<CustomStackedPlotViewModel>(0))
                    {
                        plot.PlotViewModel.ViewportManager.WindowIntervalChanged -= _plotsControlPanel.OnWindowIntervalChanged;
                        plot.PlotViewModel.ViewportManager.CollectionModeChanged -= _plotsControlPanel.OnCollectionModeChanged;
                    }
                    foreach (var plot in customPlotsPost ?? new List<CustomStackedPlotViewModel>(0))
                    {
                        plot.PlotViewModel.ViewportManager.WindowIntervalChanged -= _plotsControlPanel.OnWindowIntervalChanged;
                        plot.PlotViewModel.ViewportManager.CollectionModeChanged -= _plotsControlPanel.OnCollectionModeChanged;
                    }
                }
                _plotsControlPanel = value;
            }
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// The mode of the plot; setting it applies the configuration of that mode.
        /// </summary>
        public PlotMode PlotMode
        {
            get
            {
                return _plotmode;
            }
            set
            {
                _plotmode = value;
                OnPropertyChanged(nameof(PlotMode));
                SetPlotModeConfiguration();
            }
        }
        public double CurrentXFrame
        {
            get
            {
                return _currentXFrame;
            }
            set
            {
                _currentXFrame = value;
                OnPropertyChanged(nameof(CurrentXFrame));
            }
        }
        public double MetricsXStart
        {
            get
            {
                return _metricsXStart;
            }
            // Metrics are computed only after both cursors have been set once; the cooldown starts
            // after the check so this change itself still triggers an update.
            set
            {
                _metricsXStart = value;
                metricsXStartSet = true;
                OnPropertyChanged(nameof(MetricsXStart));
                if (metricsXEndSet && !metricsOnCooldown)
                    UpdateMetricsX(true);
                metricsCooldownCounter();
            }
        }
        public double MetricsXEnd
        {
            get
            {
                return _metricsXEnd;
            }
            // Mirror of MetricsXStart.
            set
            {
                _metricsXEnd = value;
                metricsXEndSet = true;
                OnPropertyChanged(nameof(MetricsXEnd));
                if (metricsXStartSet && !metricsOnCooldown)
                    UpdateMetricsX(false);
                metricsCooldownCounter();
            }
        }
        #endregion Properties

        #region Events

        /// <summary>
        /// An event fired when one of the visualization's <see cref="CustomStackedPlotViewModel"></see> 
        /// triggers a full screen event by toggling the full screen button for the <see cref="CustomStackedPlotViewModel"/>.
        /// </summary>
        public event EventHandler<FullScreenEvent> OnFullScreenEvent;
        #endregion Events

        #region Event Metrics
        /// <summary>
        /// Adds a new indicator per chart surface on each call; every one is named with "MainX" and
        /// the same counter, and dragging matches on that prefix.
        /// </summary>
        public void SetCurrentFrameIndicator(double frame)
        {
            CurrentXFrame = frame;

            foreach (var plot in customPlotsPost)
            {
                var i = 1;
                for (int surface = 0; surface < plot.PlotViewModel.NumberOfCharts; ++surface)
                {
                    var annotation = new CurrentFrameIndicatorViewModel()
                    {
                        Name = "MainX" + i.ToString(),
                        VerticalAlignment = VerticalAlignment.Stretch,
                        X1 = frame, IsEditable = true,
                        ShowLabel = true,
                        Foreground = System.Windows.Media.Brushes.Black
                    };

                    annotation.DragDelta += OnDragCurrentXFrame;
                    plot.PlotViewModel.AddAnnotation(surface, annotation);

                }
            }
        }
        /// <summary>
        /// Drag keeps the slider, CurrentXFrame and every "MainX" indicator on all post plots at
        /// the same X.
        /// </summary>
        private void OnDragCurrentXFrame(object sender, AnnotationDragDeltaEventArgs e)
        {
            var frameIndicator = sender as CurrentFrameIndicatorViewModel;

            double x1 = (double)frameIndicator.X1;


            currentFrameControl.currentFrameSlider.Value = x1;

            CurrentXFrame = x1;


            foreach (var plot in customPlotsPost)
            {
                var frameIndicators = plot.PlotViewModel.Annotations.Where(annotation => annotation.GetType() == typeof(CurrentFrameIndicatorViewModel));

                foreach (CurrentFrameIndicatorViewModel indicator in frameIndicators)
                {
                    if (indicator.Name.Contains("MainX"))
                    {

                        indicator.X1 = x1;
                    }
                }

            }
        }
        /// <summary>
        /// AddMetricsVerticalLine is used to add the two metrics lines
        /// and update the x pos metrics if they have already been set once
        /// </summary>
        /// <param name="id">X1 or X2</param>
        /// <param name="time"></param>
        public void AddMetricsVerticalLine(string id, double time)
        {
            if(id == METRICS_X_START_LABEL)
            {
                MetricsXStart = time;
            }
            else if (id == METRICS_X_END_LABEL)
            {
                MetricsXEnd = time;
            }
            AddEventAnnotationToPlots(id, time, true);
        }
        /// <summary>
        /// AddEventIndicator is used to add event annotations (as indicated by the name) to the 
        /// plot(s), updating their positions if they already exist based on the x timestamp given
        /// </summary>
        /// <param name="id">name of annotation to be added</param>
        /// <param name="time">x pos to place it in</param>
        public void AddEventIndicator(string id, double time)
        {
            AddEventAnnotationToPlots(id, time);
        }
        
        /// <summary>
        /// Helper function for AddVerticalLineAnnotation and AddEventIndicator
        /// </summary>
        /// <param name="id">X1, X2, or event name</param>
        /// <param name="time">timestamp to place annotation, x only</param>
        /// <param name="isMetricsIndicator">metrics line or not (if from panels or not)</param>
        public void AddEventAnnotationToPlots(string id, double time, bool isMetricsIndicator = false)
        {
            void doNothing(object sender, AnnotationDragDeltaEventArgs e)
            { }

            if(PlotMode == PlotMode.Post)
            {
                AddEventAnnotationToPlots(customPlotsPost, isMetricsIndicator, id, time, OnStopDragMetricsPost, OnDragEventMetricsPost, OnDragEvent);
            }
            else
            {
                AddEventAnnotationToPlots(customPlots, isMetricsIndicator, id, time, OnStopDragMetricsLive, OnDragEventMetricsLive, doNothing);
            }
            
        }
        /// <summary>
        /// Helper function for the overloaded AddEventAnnotationsToPlots
        /// </summary>
        /// <param name="stackedPlots">either the list of custom plots or the custom post plot list</param>
        /// <param name="isMetricsIndicator">Boolean whether or not the annotation being added is a metrics line(X1,X2)</param>
        /// <param name="eventId">either temporal, visual, allevents, or X1/X2</param>
        /// <param name="time">timestamp to place event lines</param>
        /// <param name="OnStopDragMetricsIndicator">method that governs behvior when annotation has stopped all dragging motion</param>
        /// <param name="OnDragMetricsIndicator">method that governs behavior when metrics annotation is currently being dragged by the user</param>
        /// <param name="OnDragEventIndicator">method that governs behavior when event annotation is currently being dragged by the user</param>
        private void AddEventAnnotationToPlots(List<CustomStackedPlotViewModel> stackedPlots, bool isMetricsIndicator, string eventId, double time, EventHandler<EventArgs> OnStopDragMetricsIndicator, EventHandler<AnnotationDragDeltaEventArgs> OnDragMetricsIndicator, EventHandler<AnnotationDragDeltaEventArgs> OnDragEventIndicator)
        {
            bool eventExists = eventIndicators.ContainsKey(eventId);

            if (eventExists)
                eventIndicators[eventId] = time;
            else
                eventIndicators.Add(eventId, time);

            foreach (var plot in stackedPlots)
            {
                if (eventExists)
                {
                    // we only need to update, not re-add all events
                    var annotations = plot.PlotViewModel.Annotations.Where(annotation => annotation is EventIndicatorViewModel).Cast<EventIndicatorViewModel>();
                    foreach (var annotation in annotations)
                    {
                        if (annotation.EventId == eventId)
                            annotation.X1 = time;
                    }

                    continue;
                }

                // this is a new event, add to all charts
                for (int surface = 0; surface < plot.PlotViewModel.NumberOfCharts; ++surface)
                {
                    var annotation = new EventIndicatorViewModel()
                    {
                        EventId = eventId,
                        CoordinateMode = SciChart.Charting.Visuals.Annotations.AnnotationCoordinateMode.RelativeY,
                        StrokeThickness = 0.5,
                        LabelValue = eventId,
                        X1 = time,
                        Foreground = System.Windows.Media.Brushes.Black,
                        ShowLabel = _plotmode == PlotMode.Post, //hide labels when in live mode
                        IsEditable = _plotmode == PlotMode.Post, //only allow for dragging during post mode
                        YAxisId = _plotmode == PlotMode.Post ? customPlotsPost[0].PlotViewModel.YAxes.ElementAt(0).Id : customPlots[0].PlotViewModel.YAxes.ElementAt(0).Id //used to signal which yAxis to draw on
                    };

                    // Metrics lines also get a DragEnded handler so the metrics are recalculated
                    // once dragging stops rather than on each drag delta.
                    if (isMetricsIndicator)
                    {
                        annotation.Stroke = Color.FromArgb(255, 255, 255, 0);
                        annotation.ShowLabel = true;
                        annotation.IsEditable = true;
                        annotation.DragDelta += OnDragMetricsIndicator;
                        annotation.DragEnded += OnStopDragMetricsIndicator;
                    }
                    else
                    {
                        annotation.DragDelta += OnDragEventIndicator;
                    }

                    plot.PlotViewModel.AddAnnotation(surface, annotation);
                }
            }
        }
        /// <summary>
        /// metricsCooldownCounter is only called when metrics change to keep all plots
        /// from recalculating all metrics while the user may still be moving along
        /// </summary>
        private async void metricsCooldownCounter()
        {
            //if a metrics change call happens while there's already a cooldown, ignore it
            if (metricsOnCooldown || metricsCooldownTime_ms == 0)
                return;

            metricsOnCooldown = true;
            await Task.Delay(metricsCooldownTime_ms);
            metricsOnCooldown = false;
            //no update after, update always called on metrics change if no cooldown
        }
        /// <summary>
        /// UpdateMetricsXOnStopDrag performs the update to x values used in metrics calcs
        /// </summary>
        private void UpdateMetricsXOnStopDrag(EventIndicatorViewModel indicator)
        {
            var time = (double)indicator.X1;

            if (indicator.EventId == METRICS_X_START_LABEL)
                MetricsXStart = time;
            else if (indicator.EventId == METRICS_X_END_LABEL)
                MetricsXEnd = time;
        }
        /// <summary>
        /// Helper function that calls all of the different 'x-position updaters'
        /// on drag end. Used for Metrics lines only. Overloaded for live mode or
        /// post mode
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void OnStopDragMetricsLive(object sender, EventArgs e)
        {
            UpdateEventIndicatorsPosition(customPlots, sender as EventIndicatorViewModel);
            UpdateMetricsXOnStopDrag(sender as EventIndicatorViewModel);
        }
        private void OnStopDragMetricsPost(object sender, EventArgs e)
        {
            UpdateEventIndicatorsPosition(customPlotsPost, sender as EventIndicatorViewModel);
            UpdateMetricsXOnStopDrag(sender as EventIndicatorViewModel);
        }
        /// <summary>
        /// Called when any annotation is dragged until dragging ends (via OnStopDragEvent or OnStopDragMetric)
        /// used for annotation position updating across all surfaces, named differently for easier
        /// identification in AddEventAnnotationsToPlots function
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void OnDragEventMetricsLive(object sender, AnnotationDragDeltaEventArgs e)
        {
            UpdateEventIndicatorsPosition(customPlots, sender as EventIndicatorViewModel);
        }
        private void OnDragEventMetricsPost(object sender, AnnotationDragDeltaEventArgs e)
        {
            UpdateEventIndicatorsPosition(customPlotsPost, sender as EventIndicatorViewModel);
        }

        private void OnDragEvent(object sender, AnnotationDragDeltaEventArgs e)
        {
            UpdateEventIndicatorsPosition(customPlotsPost, sender as EventIndicatorViewModel);
        }
        /// <summary>
        /// Helper function to OnDragEvent and OnStopDragEvent.
        /// </summary>
        /// <param name="eventIndicator">Timestamp and event type</param>
        private void UpdateEventIndicatorsPosition(List<CustomStackedPlotViewModel> stackedPlots, EventIndicatorViewModel eventIndicator)
        {
            var time = (double)eventIndicator.X1;

            // update all of the annotations for each EventIndicatorAnnotation that has the
            // same EventId.
            foreach (var plot in stackedPlots)
            {
                // Exact type match, so subclasses of EventIndicatorViewModel are not moved here.
                var indicators = plot.PlotViewModel.Annotations.Where(annotation => annotation.GetType() == typeof(EventIndicatorViewModel));
                foreach (EventIndicatorViewModel indicator in indicators)
                {
                    if (eventIndicator.EventId.Equals(indicator.EventId))
                        indicator.X1 = time;
                }
            }
            // update the timestamp in our event dictionary whose key is the EventId.
            foreach (var key in eventIndicators.Keys.ToList().Where(key => eventIndicator.EventId.Equals(key)))
            {
                eventIndicators[key] = time;
            }

            OnPropertyChanged("eventIndicators");
        }
        #endregion Events

        #region Current x frame
        /// <summary>
        /// Binded to current frame panel to toggle the x time frames
        /// </summary>
        private void OnDragXFrameControl(object sender, RoutedEventArgs e)
        {
            var x1 = currentFrameControl.currentFrameSlider.Value;

            CurrentXFrame = x1;


            foreach (var plot in customPlotsPost)
            {
                var frameIndicators = plot.PlotViewModel.Annotations.Where(annotation => annotation.GetType() == typeof(CurrentFrameIndicatorViewModel));
                foreach (CurrentFrameIndicatorViewModel indicator in frameIndicators)
                {
                    if (indicator.Name.Contains("MainX"))
                    {
                        indicator.X1 = x1;
                    }
                }
            }
        }
        #endregion Current x frame

        #region Datapoint Metrics 
        /// <param name="isX1">X1 time when true</param>
        private void UpdateMetricsX(bool isX1)
        {
            if (PlotMode == PlotMode.Live)
            {
                var results = Task.Run(() => UpdateMetricsXWorker(customPlots, isX1));
                results.Wait();
                PassMetricsToPanes(customPlots, results.Result);
            }
            else
            {
                var results = Task.Run(() => UpdateMetricsXWorker(customPlotsPost, isX1));
                results.Wait();
                PassMetricsToPanes(customPlotsPost, results.Result);
            }

            // Absolute difference, so the delta stays positive whichever cursor is on the left.
            PlotsControlPanel.MetricsDeltaT = Math.Abs(MetricsXEnd - MetricsXStart);
        }
        private void PassMetricsToPanes(List<CustomStackedPlotViewModel> plots, List<SidePanelMetricsDataBinding>[] results)
        {
            // Relies on results being in the same order and count as plots; each chart pane
            // receives only the bindings of channels it contains.
            for (int plotNumber = 0; plotNumber < plots.Count; plotNumber++)
            {
                foreach (var plot in plots[plotNumber].PlotViewModel.Plots)
                {
                    var list = new List<SidePanelMetricsDataBinding>();
                    foreach (var binding in results[plotNumber])
                    {
                        if (plot.ContainsChannelName(binding.ChannelName))
                        {
                            list.Add(binding);
                        }
                    }
                    plot.ChannelInfoPanel = list;
                }
            }
        }
        /// <summary>
        /// Runs on a worker thread; results are indexed by stacked plot so PassMetricsToPanes can
        /// pair each row with plots[row].
        /// </summary>
        private List<SidePanelMetricsDataBinding>[] UpdateMetricsXWorker(List<CustomStackedPlotViewModel> plots, bool isX1)
        {
            var results = new List<SidePanelMetricsDataBinding>[plots.Count];
            for (int row = 0; row < plots.Count; row++)
            {
                results[row] = UpdateMetricsXWorkerHelper(plots[row].PlotViewModel.XyDataSeriesList, isX1);
            }
            return results;
        }
        /// <summary>
        /// Both cursor indexes are found in each channel's own X values, so every channel's range
        /// runs from X1 to X2 whichever cursor moved.
        /// </summary>
        private List<SidePanelMetricsDataBinding> UpdateMetricsXWorkerHelper(List<XyDataSeries<double, double>> lds, bool isX1)
        {
            var results = new List<SidePanelMetricsDataBinding>();
            foreach (var ds in lds)
            {
                var xVals = ds.XValues;
                _metricsXStartIndex = FindClosestXValue(xVals, MetricsXStart);
                _metricsXEndIndex = FindClosestXValue(xVals, MetricsXEnd);
                

                try
                {
                    var range = getArrayRangeFromIList(ds.YValues);
                    //list f.e. of SidePanelMetricsDataBinding, binding added to panel
                    var result = metricsCalculator.UpdateMetricsForOneChannel(ds.SeriesName, range);
                    results.Add(result);
                }
                catch (IndexOutOfRangeException)
                { }
            }
            return results;
        }

        private int FindClosestXValue(IList<double> l, double value)
        {
            // Binary search over X values assumed sorted ascending; the last probed mid lies just
            // below or just above the target, so the nearer of it and its neighbour on the
            // target's side is returned. Example: values 0,1,2,3 and target 1.4 give 1. An empty
            // list makes high -1 and ElementAt throws.
            int low = 0, high = l.Count() - 1, mid = 0;
            do
            {
                mid = low + (high - low) / 2;

                if(value > l.ElementAt(mid))
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid - 1;
                }
            } while (low <= high);

            int neighbour = value > l.ElementAt(mid) ? mid + 1 : mid - 1;
            if (neighbour >= 0 && neighbour < l.Count() && Math.Abs(l.ElementAt(neighbour) - value) < Math.Abs(l.ElementAt(mid) - value))
                mid = neighbour;
            return mid;
        }
        /// <summary>
        /// Slices Y values between the two cursor indexes, lower first, so dragging X2 left of X1
        /// still yields a forward range. The higher index is excluded: indexes 3 and 7 copy list[3]
        /// to list[6], four values.
        /// </summary>
        private double[] getArrayRangeFromIList(IList<double> list)
        {
            int lowerIndex, higherIndex;
            if (_metricsXStartIndex > _metricsXEndIndex)
            {
                lowerIndex = _metricsXEndIndex;
                higherIndex = _metricsXStartIndex;
            }
            else if (_metricsXStartIndex == _metricsXEndIndex)
            {
                // Equal cursor indexes give the single Y value at that index.
                return new double[] { list[_metricsXStartIndex] }; //logically closest to 1 value, so return an array of length 1
            }
            else
            {
                lowerIndex = _metricsXStartIndex;
                higherIndex = _metricsXEndIndex;
            }

            var arr = new double[higherIndex - lowerIndex];
            try
            {
                for (int i = 0; i < higherIndex - lowerIndex; i++)
                {
                    arr[i] = list[i + lowerIndex];
                }
            }
            catch (IndexOutOfRangeException)
            { //swallow, so that the calling code (Panel metrics) can get definite values (all zeroes)
                arr = new double[higherIndex - lowerIndex];
            }
            return arr;
        }
        #endregion annotation update helpers
        #region Button functions
        /// <summary>
        /// 
        /// Event Delegates helper functions 
        /// 
        /// For adding 
        /// x line 
        /// and 
        /// event lines
        /// </summary>
        #region functions for LineAnnotationIndicator to perfom

        private void AddEventHelper(string key, Action<string, double> f)
        {
            try
            {
                double midRangePos;
                //get a position for annotation to be placed at on x axis
                //fairly centered in the current view
                if (_plotmode == PlotMode.Post)
                {

                    midRangePos = ((double)customPlotsPost[0].PlotViewModel.XAxisVisibleRange.Max + (double)customPlotsPost[0].PlotViewModel.XAxisVisibleRange.Min) / 2.0;
                    
                }
                else
                {
                    midRangePos = ((double)customPlots[0].PlotViewModel.XAxisVisibleRange.Max + (double)customPlots[0].PlotViewModel.XAxisVisibleRange.Min) / 2.0;
                }
                //perform function and update the viewmodel's vertical lines dictionary
                
                    f(key, midRangePos);

            }      
            catch (InvalidOperationException)
            {
                //for case in which user clicks the setX1/setX2 button without having clicked on a plot pane
            }
        }

        #endregion

        /// <summary>
        /// Event is triggered when Trace is clicked.
        /// It resets the view of the current control panel.
        /// </summary>
        public void OnLiveTrace(object commandParameter)
        {
           
            PlotsControlPanel?.OnResetView(commandParameter);
            
        }
        public void OnF3X1Command(object commandParameter)
        {
            PlotsControlPanel?.OnAddX1Cursor(commandParameter);
        }
        public void OnF4X2Command(object commandParameter)
        {
            PlotsControlPanel?.OnAddX2Cursor(commandParameter);
        }
        public void OnCtrlZUndoCommand(object commandParameter)
        {
            PlotsControlPanel?.OnUndoCommand(commandParameter);
        }
        public void OnCtrlYRedoCommand(object commandParameter)
        {
            PlotsControlPanel?.OnRedoCommand(commandParameter);
        }
        #endregion Button functions

        #region Configure Method
        /// <summary>
        /// Configures the visualization after <see cref="IPlotterComponent"/>. This 
        /// should be called after all components and their channels are added.
        /// </summary>
        public void Configure()
        {
            // Resets the shared static channel counter before component view models are created.
            channelIndex = 0;
            int index = 0;
            foreach (var component in components)
            {
                componentPlotterViewModels.Add(new ComponentPlotterViewModel(component, index++));
            }
        }
        #endregion Configure Method

        #region Custom Stacked Plot Delegate Methods
        // Functions below are following Chain of Delegates Design
        // All functions are where the interface is defined.

        public void CreateCustomStackedPlot(string id, string plotName, int initialWindowSize)
        {
            
            if (customPlots == null)
            {
                plotView = PlotView.Custom;
                customPlots = new List<CustomStackedPlotViewModel>();
                PlotsControlPanel = new LivePlotsControlPanelViewModel(this,
                                (string key) => { AddEventHelper(key, AddEventIndicator); },
                                (string key) => { AddEventHelper(key, AddMetricsVerticalLine); } );
            }
                
            var innerViewModel = new MultiSurfaceStackedPlotViewModel(id, plotName, new CustomViewportManager(initialWindowSize,0))
            {
                CachedDataLength = LIVE_CACHED_DATA_LENGTH,
            };

            innerViewModel.PropertyChanged += OnCustomStackedPlotPropertyChanged;

            var plotVM = new CustomStackedPlotViewModel(innerViewModel);
            plotVM.PlotViewModel.FullScreenEvent += OnFullScreen;

            customPlots.Add(plotVM);

            if (customPlots.Count == 1)
            {
                plotVM.PlotViewModel.ViewportManager.WindowIntervalChanged += PlotsControlPanel.OnWindowIntervalChanged;
                plotVM.PlotViewModel.ViewportManager.CollectionModeChanged += PlotsControlPanel.OnCollectionModeChanged;
            }

        }
        public void SetNumberofCharts(string plotName, int charts)
        {
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    plot.PlotViewModel.NumberOfCharts = charts;
                    return;
                }
            }
        }
        public void ApplyChanneltoChart(string plotName, int rowIndex, int channelID)
        {
            ApplyChannelstoChart(plotName, rowIndex, new int[] { channelID });
        }
        /// <summary>
        /// Throws if no plot has the given name. A channel id found in several components is added
        /// once per component.
        /// </summary>
        public void ApplyChannelstoChart(string plotName, int rowIndex, int[] channelIDs)
        {
            CustomStackedPlotViewModel plotWithName = null;
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    plotWithName = plot;
                    break;
                }
            }

            var channels = new List<ChannelPlotterViewModel>();
            for (int i = 0; i < channelIDs.Length; i++)
            {
                foreach (var component in componentPlotterViewModels)
                {
                    foreach (var channel in component.allChannels)
                    {
                        if (channel.ChannelIndex == channelIDs[i])
                        {
                            channels.Add(channel);
                            break;
                        }
                    }
                }
            }
            //apply channel to chart
            plotWithName.PlotViewModel.ApplyChannelstoChart(rowIndex, channels);
           
            //add bindings
            
            foreach (var channel in channels)
            {
                //if type does not already exist, add binding
                if (!channelTypeBindings.Keys.Contains(channel.ChannelType.ToString()))
                {
                    foreach (var yaxis in plotWithName.PlotViewModel.YAxes)
                    {
                        if (yaxis.Name.Contains(rowIndex.ToString()) && !channelTypeBindings.Keys.Contains(channel.ChannelType.ToString()))
                        {
                            Binding cb = new Binding("VisibleRange")
                            {
                                Source = yaxis,
                                Mode = BindingMode.TwoWay
                            };
                            channelTypeBindings.Add(channel.ChannelType.ToString(), cb);
                        }
                    }
                }
            }
            

        }
        public void SetChannelColor(string plotName, int channelID, string color)
        {
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    plot.PlotViewModel.ApplyColortoChannel(channelID, color);
                    return;
                }
            }
        }
        public void SetChannelColors(string plotName, int[] channelIDs, string[] colors)
        {
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    for (int i = 0; i < channelIDs.Length; ++i)
                        plot.PlotViewModel.ApplyColortoChannel(channelIDs[i], colors[i]);
                    return;
                }
            }
        }
        public UserControl GetCustomChart(string plotName)
        {
            foreach (var plot in customPlots)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    return plot.GetView();
                }
            }
            return null;
        }
        public UserControl GetCustomPostChart(string plotName)
        {
            foreach (var plot in customPlotsPost)
            {
                if (plot.PlotViewModel.Name == plotName)
                {
                    return plot.GetView();
                }
            }
            return null;
        }
        public UserControl GetPlotControlPanel()
        {
            return PlotsControlPanel.View;
        }
        /// <summary>
        /// Used for PostMode
        /// </summary>
        /// <returns></returns>
        public Control GetChartOverview(int channelIndex)
        {
            if (PlotMode == PlotMode.Post && customPlotsPost.Count > 0 && customPlotsPost[0].PlotViewModel.RenderableSeries.Count > 0)
            {

                // the custom interaction behavior doesn't work out of the box with cursor or vertical line
                // annotations on the overview chart, so replace it with the zoomin manager.
                customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager = new SciChart.Charting.HistoryManagers.ZoomHistoryManager();

                // currently we only support single rendrableseries on the overview chart, because this control
                // only expects one dataseries.
                // add renderableseries with the first dataseries that we can find.
                var series = GetRenderableSeriesByChannelIndex(channelIndex) ?? customPlotsPost[0].PlotViewModel.RenderableSeries[0];
                var lineRenderableSeriesViewModel = new LineRenderableSeriesViewModel()
                {
                    DataSeries = series.DataSeries
                };

                var eventIndicatorAnnotations = new System.Collections.ObjectModel.ObservableCollection<IAnnotationViewModel>();
                // add all of the event indicators
                foreach (var (eventId, timestamp) in this.eventIndicators)
                {
                    eventIndicatorAnnotations.Add(new EventIndicatorViewModel()
                    {
                        EventId = eventId,
                        X1 = timestamp
                    });
                }

                eventIndicatorAnnotations.Add(new // add in x frame
                    CurrentFrameIndicatorViewModel()
                    {
                        X1 = CurrentXFrame
                    }
                    );


                if (OverviewViewModel != null)
                    this.PropertyChanged -= OverviewViewModel.OnPlotterViewModelPropertyChanged;
                OverviewViewModel = new PlotControls.OverviewViewModel(lineRenderableSeriesViewModel, 
                    eventIndicatorAnnotations, 
                    (customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.XAxis as NumericAxis),
                    series.Stroke ?? Color.FromArgb(255, 0, 0, 0));
                this.PropertyChanged += OverviewViewModel.OnPlotterViewModelPropertyChanged;

                return OverviewViewModel.OverviewControl;
            }
            return null;
        }
        /// <summary>
        /// Used for PostMode
        /// </summary>
        /// <param name="xaxis"></param>
        public void SetFullScreenChartOverview(NumericAxis xaxis)
        {
            this.OverviewViewModel.XAxis = xaxis;
        }
        public Control GetCurrentFrameControl()
        {
            return currentFrameControl;
        }
        public void SetPlotModeConfiguration()
        {
            switch (PlotMode)
            {

                default:
                    break;
            }


        }
        /// <summary>
        /// Order matters: the mode is set first so annotations re-added below go to
        /// customPlotsPost; the live plots are released afterwards, and the event dictionary is
        /// rebuilt last so every marker is recreated on the post charts.
        /// </summary>
        public void EnterPostMode(List<double>[] data)
        {
            PlotMode = PlotMode.Post;
            customPlotsPost = new List<CustomStackedPlotViewModel>();    
            PlotsControlPanel = new PostPlotsControlPanelViewModel(this,
                            (string id) => { AddEventHelper(id, AddEventIndicator); },
                            (string id) => { AddEventHelper(id, AddMetricsVerticalLine); });

            // With no data, post mode reuses the live plot view models themselves, only adding the
            // post property handler.
            if (data == null)  // if no data in the buffers, reference the same view models
            {

                customPlotsPost = customPlots;

                foreach (var plot in customPlotsPost)
                {
                    plot.PlotViewModel.PropertyChanged += OnCustomStackedPlotPostPropertyChanged;
                }
            }
            else
            {
                // else copy information from live plot and pass it in the post-processed data.
                foreach (var plot in customPlots)
                {
                    var plotViewModel = plot.PlotViewModel;
                    // Window size comes from the largest X in the first series, with 10.0 when
                    // there is no series.
                    double storageMax = plotViewModel.RenderableSeries.FirstOrDefault()?.DataSeries.XRange.AsDoubleRange().Max ?? 10.0;
                    CustomViewportManager viewportManager = new CustomViewportManager(storageMax, 0); // initial window size will be set based on time recording.
                    var innerViewModel = new MultiSurfaceStackedPlotViewModel(plotViewModel.Name, plotViewModel.PlotTitle, viewportManager)
                    {
                        CachedDataLength = POST_CACHED_DATA_LENGTH,
                    };

                    innerViewModel.PropertyChanged += OnCustomStackedPlotPostPropertyChanged;
                    innerViewModel.FullScreenEvent += OnFullScreen;
                    BaseStackedPlotViewModel.CopyContent(plotViewModel, innerViewModel);
                    innerViewModel.Update(data);                    // update all of the series and annotations.
                    innerViewModel.ViewportManager.IsCollecting = false; // for post mode, turn off stream collection
                    var plotVM = new CustomStackedPlotViewModel(innerViewModel);
                    plotVM.SetMetricsPanesVisibility(plot.AreMetricsPanesExpanded);
                    customPlotsPost.Add(plotVM);
                }
            }
            if (customPlotsPost.Count > 0)
            {
                customPlotsPost[0].PlotViewModel.ViewportManager.CollectionModeChanged += PlotsControlPanel.OnCollectionModeChanged;

                // the custom interaction behavior doesn't work out of the box with cursor or vertical line
                //  annotations on the overview chart, so replace it with the zoomin manager.
                customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager = new SciChart.Charting.HistoryManagers.ZoomHistoryManager();
            }

            // When customPlotsPost is the same list as customPlots, the shared plots are only
            // unhooked from the live handler, so they keep their views and data.
            foreach (var plotVM in customPlots)
            {
                if (customPlotsPost == customPlots)
                    plotVM.PlotViewModel.PropertyChanged -= OnCustomStackedPlotPropertyChanged;
                else
                    ClearPlotViewModelReferences(plotVM, OnCustomStackedPlotPropertyChanged);
            }
            customPlots = null;
            // A fresh dictionary is needed because AddEventAnnotationToPlots treats known ids as
            // existing and would only move markers instead of creating them on the new plots.
            var previousEventIndicators = eventIndicators;
            eventIndicators = new Dictionary<string, double>();
            foreach (var (eventId, timestamp) in previousEventIndicators)
            {
                // Cursor ids go through AddMetricsVerticalLine so MetricsXStart and MetricsXEnd
                // are restored and metrics recomputed.
                if (eventId == METRICS_X_START_LABEL || eventId == METRICS_X_END_LABEL)
                {
                    AddMetricsVerticalLine(eventId, timestamp);
                    continue;
                }
                AddEventIndicator(eventId, timestamp);
            }
            PlotsControlPanel.IsYAxisAutoScale = true;
        }
        public RenderableSeries.TaltarexChannelRenderableSeriesViewModel GetRenderableSeriesByChannelIndex(int channelIndex)
        {
            foreach (var plot in customPlotsPost)
            {
                foreach (var rs in plot.PlotViewModel.RenderableSeries)
                {
                    if (rs.ChannelIndex == channelIndex)
                    {
                        return rs;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Clears the data of the live and the post plots, gathered in a new list.
        /// </summary>
        public void ClearAllCustomChartData()
        {
            var plots = new List<CustomStackedPlotViewModel>(customPlots ?? new List<CustomStackedPlotViewModel>(0));
            plots.AddRange(customPlotsPost ?? new List<CustomStackedPlotViewModel>(0));
            foreach (var plot in plots)
            {
                plot.PlotViewModel.ClearAllSeriesData();
            }

            channelIndex = 0;
        }

        /// <summary>
        /// Performs cleanup on all of the viewmodel's collections
        /// and objects, iterating through each of the control panel 
        /// viewmodel elements so that they can be reused.
        /// </summary>
        public void ClearReferences()
        {
            PlotsControlPanel = null;

            foreach (var plotVM in customPlots ?? new List<CustomStackedPlotViewModel>(0))
            {
                ClearPlotViewModelReferences(plotVM, OnCustomStackedPlotPropertyChanged);
            }

            foreach (var plotVM in customPlotsPost ?? new List<CustomStackedPlotViewModel>(0))
            {
                ClearPlotViewModelReferences(plotVM, OnCustomStackedPlotPostPropertyChanged);
            }

            channelIndex = 0;
        }

        private void ClearPlotViewModelReferences(CustomStackedPlotViewModel plot, PropertyChangedEventHandler propertyChangedEventHandler)
        {
            plot.ClearView();
            plot.PlotViewModel.ClearAllSeriesData();
            plot.PlotViewModel.PropertyChanged -= propertyChangedEventHandler;
            plot.PlotViewModel.FullScreenEvent -= OnFullScreen;
            plot.PlotViewModel.ViewportManager.ClearEvents();
            plot.PlotViewModel.ClearReferences();
        }

        /// <summary>
        /// One annotation instance is added to every surface of every live plot.
        /// </summary>
        public void AddVerticalLineAnnotation()
        {
            var verticalLine = new EventIndicatorViewModel()
            {
                IsEditable = true,
                
               X1 = 2,
               Y1 = 0,
                LabelPlacement = SciChart.Charting.Visuals.Annotations.LabelPlacement.BottomRight,
                ShowLabel = false,
               CoordinateMode = SciChart.Charting.Visuals.Annotations.AnnotationCoordinateMode.Relative,
               StrokeThickness = 0.2
            };

            foreach (var plot in customPlots)
            {
                for (int surface = 0; surface < plot.PlotViewModel.NumberOfCharts; ++surface)
                {
                    plot.PlotViewModel.AddAnnotation(surface, verticalLine);
                }
            }
        }
        public void Update(List<double>[] data)
        {
            foreach (var plot in customPlots)
            {
                plot.PlotViewModel.Update(data);
            }
        }
        public List<UserControl> GetPostPlots()
        {
            var result = new List<UserControl>();
            foreach (var plot in customPlotsPost)
            {
                result.Add(plot.GetView());
            }
            return result;
        }
        #endregion Custom Stacked Plot Delegate Methods

        private void OnFullScreen(object sender, FullScreenEvent e)
        {
            OnFullScreenEvent?.Invoke(this, e);
        }
        

        #region EventHandlers
        /// <summary>
        /// Hnadles property changed events fired from the base stacked plot viewmodels.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
        private void OnCustomStackedPlotPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "XAxisVisibleRange")
            {
                foreach (var plot in customPlots)
                {
                    plot.PlotViewModel.XAxisVisibleRange = (sender as BaseStackedPlotViewModel).XAxisVisibleRange;
                }
            }
        }

        /// <summary>
        /// Hnadles property changed events fired from the post base stacked plot viewmodels.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.ComponentModel.PropertyChangedEventArgs"></see> instance containing the event data.</param>
        private void OnCustomStackedPlotPostPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "XAxisVisibleRange")
            {
                foreach (var plot in customPlotsPost)
                {
                    plot.PlotViewModel.XAxisVisibleRange = (sender as BaseStackedPlotViewModel).XAxisVisibleRange;
                }
            }
        }
        #endregion EventHandle
    }
}
