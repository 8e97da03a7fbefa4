/*
 * Wraps plotter model channels and components for display and drives the chart's x-axis window.
 * ChannelPlotterViewModel forwards most of its properties to an IPlotterChannel, takes a running
 * index from a static counter on PlotterViewModel, and derives an axis letter from the last
 * character of the channel name. ComponentPlotterViewModel wraps each channel of a component and
 * sorts the wrappers into per-type lists, creating only the lists for types that occur.
 * CustomViewportManager, once attached to a SciChart surface, computes each new x visible range:
 * while collecting it shows fixed-width pages that follow the data, zooming can resize or freeze
 * the window, and the result is clamped to the data bounds, with events raised when the width or
 * mode changes.
 */
using Plotter.Model;
using Plotter.ViewModel.Utility;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using SciChart.Charting.ViewportManagers;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Plotter.ViewModel
{
    public class ChannelPlotterViewModel : PropertyChangedBase
    {  
        public ChannelPlotterViewModel(IPlotterChannel channel)
        {
            plotterChannelModel = channel;
            // Post-increment: this instance takes the current shared value and the counter moves
            // on, so indices run across every component in construction order.
            _channelIndex = PlotterViewModel.channelIndex++;

            // EMG channels and empty names keep the null field default; setAxis is only reached
            // for a non-empty name because it reads the last character.
            if (ChannelName.Contains("EMG"))
            {
                _axis = null;
            }

            else if (!ChannelName.Equals(""))
            {
                _axis = setAxis();
            }

            // Sensor type 20 overwrites the model's units and range, so the model itself ends up
            // holding "%" and 100.
            if (plotterChannelModel.SensorType == 20)
            {
                units = "%";
                YAxisRange = 100;
            }

        }
        /// <summary>
        /// This and the other model-backed properties read and write the IPlotterChannel directly,
        /// so a change is visible to any other holder of the same channel object.
        /// </summary>
        public double YAxisRange
        {
            get { return plotterChannelModel.YaxisRange; }
            set { plotterChannelModel.YaxisRange = value; }
        }
        public int SensorType
        {
            get { return plotterChannelModel.SensorType; }
            set { plotterChannelModel.SensorType = value; }
        }
        public double SampleRate
        {
            get { return plotterChannelModel.SampleRate; }
            set { plotterChannelModel.SampleRate = value; }
        }
        /// <summary>
        /// ChannelIndex and Axis are the only values kept in this view model rather than in the
        /// model.
        /// </summary>
        public int ChannelIndex
        {
            get { return _channelIndex; }
            set { _channelIndex = value; }
        }
        public string ChannelName
        {
            get { return plotterChannelModel.Name; }
            set { plotterChannelModel.Name = value; }
        }
        public string ChannelType
        {
            get { return plotterChannelModel.ChannelType; }
            set { plotterChannelModel.ChannelType = value; }
        }
        public string Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }
        public string units
        {
            get { return plotterChannelModel.Units; }
            set { plotterChannelModel.Units = value; }
        }
        /// <summary>
        /// Case-sensitive check of the final character: "AccX" gives "X", while "accx" or "Acc1"
        /// gives null.
        /// </summary>
        private string setAxis()
        {
            if (ChannelName.ToCharArray().ElementAt(ChannelName.Length - 1) == 'X')
            {
                return "X";
            }
            else if (ChannelName.ToCharArray().ElementAt(ChannelName.Length - 1) == 'Y')
            {
                return "Y";
            }
            else if (ChannelName.ToCharArray().ElementAt(ChannelName.Length - 1) == 'Z')
            {
                return "Z";
            }
            else { return null; }
        }

        private IPlotterChannel plotterChannelModel;
        private string _axis;
        private int _channelIndex;

    }
    /// <summary>
    /// Builds one wrapper per channel of a component and groups them by ChannelType for per-type
    /// plotting, keeping every wrapper in allChannels as well.
    /// </summary>
    public class ComponentPlotterViewModel : PropertyChangedBase
    {
        public ComponentPlotterViewModel(IPlotterComponent component, int compNumber)
        {
            plotterComponentModel = component;

            ID = compNumber;
            // Must run before the loop, because AddChannelVMtoList adds to lists that only
            // SetChannelBools and SetChannelLists create.
            SetChannelBools(component);
            foreach (var ch in component.Channels)
            {
                // Each new wrapper advances the shared channel counter, so its index depends on
                // how many channels were wrapped before it.
                ChannelPlotterViewModel plotChVM = new ChannelPlotterViewModel(ch);
                
                allChannels.Add(plotChVM);
                AddChannelVMtoList(plotChVM);
            }
        }

        /// <summary>
        /// The getter appends the component number, e.g. name "Sensor" with ID 3 reads back as
        /// "Sensor (3)"; the setter stores only the bare name.
        /// </summary>
        public string ComponentName
        {
            get { return String.Format("{0} ({1})", plotterComponentModel.Name, ID); }
            set { plotterComponentModel.Name = value; }
        }
        /// <summary>
        /// Resets all flags, then raises the flag of each type seen at least once; the matching is
        /// case-sensitive, so "Debug" must be spelled exactly so while the other types are upper
        /// case or camel case.
        /// </summary>
        private void SetChannelBools(IPlotterComponent component)
        {
            emg = false;
            acc = false;
            gyro = false;
            orr = false;
            analog = false;
            rms = false;
            arithmicmean = false;
            medianfreq = false;
            mag = false;
            accuracy = false;
            debug = false;

            foreach (var ch in component.Channels)
            {
                switch (ch.ChannelType)
                {
                    case "EMG":
                        emg = true;
                        break;
                    case "ANALOG":
                        analog = true;
                        break;
                    case "RMS":
                        rms = true;
                        break;
                    case "ArithmeticMean":
                        arithmicmean = true;
                        break;
                    case "MedianFrequency":
                        medianfreq = true;
                        break;
                    case "ACC":
                        acc = true;
                        break;
                    case "GYRO":
                        gyro = true;
                        break;
                    case "MAG":
                        mag = true;
                        break;
                    case "ORIENTATION":
                        orr = true;
                        break;
                    case "ACCURACY":
                        accuracy = true;
                        break;
                    case "Debug":
                        debug = true;
                        break;


                }
            }
            SetChannelLists();
        }
        /// <summary>
        /// Creates a list only for flagged types, leaving the list field of any absent type null.
        /// </summary>
        private void SetChannelLists()
        {
            if (emg)
            {
                _emgViewModels = new List<ChannelPlotterViewModel>();
            }
            if (analog)
            {
                _analogViewModels = new List<ChannelPlotterViewModel>();
            }
            if (rms)
            {
                _rmsViewModels = new List<ChannelPlotterViewModel>();
            }
            if (arithmicmean)
            {
                _arithmeticMeanViewModels = new List<ChannelPlotterViewModel>();
            }
            if (medianfreq)
            {
                _medianFrequencyViewModels = new List<ChannelPlotterViewModel>();
            }
            if (acc)
            {
                _accViewModels = new List<ChannelPlotterViewModel>();
            }
            if (gyro)
            {
                _gyroViewModels = new List<ChannelPlotterViewModel>();
            }
            if (mag)
            {
                _magViewModels = new List<ChannelPlotterViewModel>();
            }
            if (orr)
            {
                _orrientationViewModels = new List<ChannelPlotterViewModel>();
            }
            if (accuracy)
            {
                _accuracyViewModels = new List<ChannelPlotterViewModel>();
            }
            if (debug)
            {
                _debugViewModels = new List<ChannelPlotterViewModel>();
            }
        }
        /// <summary>
        /// Uses the same type strings as SetChannelBools, so every matched type already has a list;
        /// a type outside the switch is silently skipped and appears only in allChannels.
        /// </summary>
        private void AddChannelVMtoList(ChannelPlotterViewModel chVM)
        {
            switch (chVM.ChannelType)
            {
                case "EMG":
                    _emgViewModels.Add(chVM);
                    break;
                case "ANALOG":
                    _analogViewModels.Add(chVM);
                    break;
                case "RMS":
                    _rmsViewModels.Add(chVM);
                    break;
                case "ArithmeticMean":
                    _arithmeticMeanViewModels.Add(chVM);
                    break;
                case "MedianFrequency":
                    _medianFrequencyViewModels.Add(chVM);
                    break;
                case "ACC":
                    _accViewModels.Add(chVM);
                    break;
                case "GYRO":
                    _gyroViewModels.Add(chVM);
                    break;
                case "MAG":
                    _magViewModels.Add(chVM);
                    break;
                case "ORIENTATION":
                    _orrientationViewModels.Add(chVM);
                    break;
                case "ACCURACY":
                    _accuracyViewModels.Add(chVM);
                    break;
                case "Debug":
                    _debugViewModels.Add(chVM);
                    break;

            }

        }

        /// <summary>
        /// Each of these stays null when the component has no channel of that type.
        /// </summary>
        public List<ChannelPlotterViewModel> _emgViewModels;
        public List<ChannelPlotterViewModel> _accViewModels;
        public List<ChannelPlotterViewModel> _gyroViewModels;
        public List<ChannelPlotterViewModel> _analogViewModels;
        public List<ChannelPlotterViewModel> _orrientationViewModels;
        public List<ChannelPlotterViewModel> _rmsViewModels;
        public List<ChannelPlotterViewModel> _arithmeticMeanViewModels;
        public List<ChannelPlotterViewModel> _medianFrequencyViewModels;
        public List<ChannelPlotterViewModel> _magViewModels;
        public List<ChannelPlotterViewModel> _accuracyViewModels;
        public List<ChannelPlotterViewModel> _debugViewModels;

        public List<ChannelPlotterViewModel> allChannels = new List<ChannelPlotterViewModel>();

        private IPlotterComponent plotterComponentModel;
        private int ID;
        private bool emg;
        private bool acc;
        private bool gyro;
        private bool orr;
        private bool analog;
        private bool rms;
        private bool arithmicmean;
        private bool medianfreq;
        private bool mag;
        private bool accuracy;
        private bool debug;
    }

    /// <summary>
    /// Viewport manager that SciChart asks for each new x visible range; it keeps a window width, a
    /// page index and a zoom-derived static view flag across calls.
    /// </summary>
    public class CustomViewportManager : DefaultViewportManager
    {
        /// <summary>
        /// Upper limit on a zoomed window width, in x-axis units.
        /// </summary>
        private const double MAX_WINDOW_SIZE = 30;

        private readonly double _initialWindowSize;
        private readonly int _initialIntervalIndex;

        /// <summary>
        /// False until the first range request, which returns [0, WindowSize] whatever the data
        /// holds.
        /// </summary>
        private bool _isWindowSizeInitialized;
        /// <summary>
        /// Set when a zoom freezes the view; while set, a zoomed range is not switched back to
        /// UnZoomed.
        /// </summary>
        private bool _isStaticView;
        /// <summary>
        /// Set by SetWindowSize so the next zoomed live request recentres the visible range to the
        /// new width, then cleared.
        /// </summary>
        private bool _doOverwriteCurrentVisibleRange;
        private double _windowSize;
        /// <summary>
        /// Width restored by GoToLiveTrace when leaving a zoom.
        /// </summary>
        private double _currentWindowPlaceholder;
        private double _previousXMax;
        /// <summary>
        /// Last visible range seen while unzoomed, used to tell a real zoom from a state change
        /// that kept the same range.
        /// </summary>
        private double _previousXMin;
        /// <summary>
        /// Page number: the visible range starts at _intervalIndex * WindowSize.
        /// </summary>
        private int _intervalIndex;

        public event EventHandler WindowIntervalChanged;
        public event EventHandler CollectionModeChanged;

        /// <summary>
        /// Reset sets the window width through the property, so the width-change event fires here
        /// before anyone can subscribe.
        /// </summary>
        public CustomViewportManager(double windowSize, int interval)
        {
            _initialWindowSize = windowSize;
            _initialIntervalIndex = interval;

            Reset();
        }

        /// <summary>
        /// Picks CalculateNewLiveXRange when true and CalculateNewDefaultXRange when false.
        /// </summary>
        public bool IsCollecting { get; set; }

        /// <summary>
        /// The setter raises WindowIntervalChanged only when the value really changes.
        /// </summary>
        public double WindowSize
        {
            get { return _windowSize; }
            private set
            {
                if (_windowSize != value)
                {
                    _windowSize = value;
                    OnWindowIntervalChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Needed by GoToLiveTrace and CalculateNewLiveXRange, so AttachSciChartSurface must have
        /// run before either is used.
        /// </summary>
        private ISciChartSurface ParentSurface { get; set; }

        public void ClearEvents()
        {
            WindowIntervalChanged = null;
            CollectionModeChanged = null;
        }

        public override void AttachSciChartSurface(ISciChartSurface scs)
        {
            base.AttachSciChartSurface(scs);
            ParentSurface = scs;
        }

        /// <summary>
        /// Only acts while zoomed: restores the saved width, clears the static view and unzooms, so
        /// the next range request pages live again.
        /// </summary>
        public void GoToLiveTrace()
        {
            if (ParentSurface.ZoomState == ZoomStates.Zoomed)
            {
                WindowSize = _currentWindowPlaceholder;
                _isStaticView = false;

                ParentSurface.ZoomState = ZoomStates.UnZoomed;
            }
        }

        /// <summary>
        /// Returns every setting to its constructor state; a width change fires
        /// WindowIntervalChanged to current subscribers.
        /// </summary>
        public void Reset()
        {
            WindowSize = _initialWindowSize;
            _intervalIndex = _initialIntervalIndex;

            _currentWindowPlaceholder = _initialWindowSize;
            _isWindowSizeInitialized = false;
            _isStaticView = false;
            _doOverwriteCurrentVisibleRange = false;
            IsCollecting = false;
        }

        public void SetWindowSize(double windowSize)
        {
            _doOverwriteCurrentVisibleRange = true;
            WindowSize = windowSize;
        }

        /// <summary>
        /// Pins an out-of-bounds range to the violated edge and keeps WindowSize as its width,
        /// shrinking WindowSize if bounds are narrower. With bounds 0 to 12 and width 10, [-3, 7]
        /// becomes [0, 10] and [5, 15] becomes [2, 12]; with bounds 0 to 8, [-3, 7] becomes [0, 8]
        /// and WindowSize becomes 8. The lower edge is checked first.
        /// </summary>
        private DoubleRange AdjustRangeToBounds(double min, double max, DoubleRange range)
        {
            if (range.Min < min)
            {
                var newRangeMax = min + WindowSize;
                if (newRangeMax > max)
                {
                    newRangeMax = max;
                    WindowSize = newRangeMax - min;
                }

                return new DoubleRange(min, newRangeMax);
            }

            if (range.Max > max)
            {
                var newRangeMin = max - WindowSize;
                if (newRangeMin < min)
                {
                    newRangeMin = min;
                    WindowSize = max - newRangeMin;
                }

                return new DoubleRange(newRangeMin, max);
            }

            return range;
        }

        /// <summary>
        /// Moves both edges by half the width difference, keeping the centre: [2, 14] with new
        /// width 10 gives diff 2 and becomes [3, 13]; a narrower range widens the same way.
        /// </summary>
        private void AdjustRangeToWindowSize(double newWindowSize, ref DoubleRange range)
        {
            var diff = Math.Round(range.Diff, 2) - newWindowSize;

            range.Min = range.Min + diff / 2;

            range.Max = range.Max - diff / 2;
        }

        /// <summary>
        /// Takes the base manager's range and adopts its width, rounded to two decimals, as
        /// WindowSize.
        /// </summary>
        private DoubleRange CalculateNewDefaultXRange(IAxis xAxis)
        {
            var newRange = base.OnCalculateNewXRange(xAxis).AsDoubleRange();

            WindowSize = Math.Round(newRange.Diff, 2);

            var newRangeMin = Math.Round(newRange.Min, 2);
            var newRangeMax = Math.Round(newRange.Max, 2);
            var xMin = Math.Round(xAxis.DataRange.AsDoubleRange().Min + 0.01, 2);
            var xMax = Math.Round(xAxis.DataRange.AsDoubleRange().Max, 2);

            // Raises the mode event unless the range starts between 0 and the data minimum plus
            // 0.01 and ends at the data maximum; the negated comparisons also catch NaN. Data [0,
            // 20] with range [0, 20] raises nothing, while [5, 20] does.
            if (!(newRangeMin >= 0) || !(newRangeMin <= xMin) || newRangeMax != xMax)
            {
                OnCollectionModeChanged(EventArgs.Empty);
            }

            return newRange;
        }

        private DoubleRange CalculateNewLiveXRange(IAxis xAxis)
        {
            DoubleRange newRange = xAxis.VisibleRange.AsDoubleRange();

            // Unzoomed paging: maximum 23.5 with width 10 gives page 2 and range [20, 30], so the
            // view jumps a whole window at a time.
            if (ParentSurface.ZoomState == ZoomStates.UnZoomed)
            {
                var xMax = xAxis.GetMaximumRange().AsDoubleRange().Max;
                _intervalIndex = Convert.ToInt32(Math.Floor(xMax / WindowSize));

                var newXMax = _intervalIndex * WindowSize;

                // Saved so a later Zoomed request with this same range is treated as no real zoom.
                _previousXMax = newRange.Max;
                _previousXMin = newRange.Min;

                return new DoubleRange(newXMax, newXMax + WindowSize);
            }

            if (ParentSurface.ZoomState == ZoomStates.Zoomed)
            {
                var diff = Math.Round(newRange.Diff, 2);

                // Zoom state changed but the range did not, so it is dropped back to unzoomed.
                if (newRange.Max == _previousXMax && newRange.Min == _previousXMin)
                {
                    ParentSurface.ZoomState = ZoomStates.UnZoomed;

                    return newRange;
                }

                // A zoom that kept the current width freezes the view at that width.
                if (diff == WindowSize)
                {
                    _currentWindowPlaceholder = diff;
                    _isStaticView = true;
                    OnCollectionModeChanged(EventArgs.Empty);
                    return newRange;
                }

                // A width chosen through SetWindowSize takes priority over the zoomed width once.
                if (_doOverwriteCurrentVisibleRange)
                {
                    AdjustRangeToWindowSize(WindowSize, ref newRange);
                    diff = WindowSize;
                    _doOverwriteCurrentVisibleRange = false;
                }

                // Very narrow zooms under 0.05 also freeze the view rather than becoming the new
                // live width.
                if (diff < 0.05)
                {
                    _currentWindowPlaceholder = diff;
                    _isStaticView = true;
                    OnCollectionModeChanged(EventArgs.Empty);
                    return newRange;
                }

                // Wider zooms are cut to 30 units around the same centre.
                if (diff > MAX_WINDOW_SIZE)
                {
                    AdjustRangeToWindowSize(MAX_WINDOW_SIZE, ref newRange);
                    diff = MAX_WINDOW_SIZE;
                }

                // Otherwise the zoomed width becomes the live window width and, unless frozen,
                // paging resumes at that width.
                WindowSize = diff;

                if (!_isStaticView)
                {
                    ParentSurface.ZoomState = ZoomStates.UnZoomed;
                }

                return newRange;
            }

            // Any other zoom state keeps the base range until the data reaches a new page, then
            // jumps to that page.
            IRange newXRange = base.OnCalculateNewXRange(xAxis);
            var numIntervals = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max / WindowSize));

            if (numIntervals != _intervalIndex)
            {
                _intervalIndex = numIntervals;

                var newXMax = _intervalIndex * WindowSize;

                newXRange = new DoubleRange(newXMax, newXMax + WindowSize);
            }

            return newXRange.AsDoubleRange();
        }

        /// <summary>
        /// Override SciChart calls for each new x visible range; every result except the first is
        /// clamped by AdjustRangeToBounds.
        /// </summary>
        protected override IRange OnCalculateNewXRange(IAxis xAxis)
        {
            if (!_isWindowSizeInitialized || xAxis.DataRange == null)
            {
                _isWindowSizeInitialized = true;

                return new DoubleRange(0, WindowSize);
            }

            var newRange = IsCollecting ? CalculateNewLiveXRange(xAxis) : CalculateNewDefaultXRange(xAxis);
            var xMax = xAxis.DataRange.AsDoubleRange().Max;

            // While collecting, the upper bound extends one window past the data so the current
            // page stays in place: data max 23.5 keeps [20, 30] instead of pulling it back to
            // [13.5, 23.5].
            return AdjustRangeToBounds(0, IsCollecting ? xMax + WindowSize : xMax, newRange);
        }

        /// <summary>
        /// This and OnWindowIntervalChanged invoke their event only when a handler is attached.
        /// </summary>
        protected virtual void OnCollectionModeChanged(EventArgs e)
        {
            CollectionModeChanged?.Invoke(this, e);
        }

        protected virtual void OnWindowIntervalChanged(EventArgs e)
        {
            WindowIntervalChanged?.Invoke(this, e);
        }
    }
}
