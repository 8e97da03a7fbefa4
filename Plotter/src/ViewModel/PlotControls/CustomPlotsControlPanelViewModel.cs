/*
 * Abstract view model behind a plot control panel. It holds the pan, y auto-scale, y scale-lock
 * and x window-size state and pushes each change to every stacked plot that the subclass returns
 * from GetStackedPlots. The three y-axis toggles are kept consistent inside their setters: turning
 * auto-scale on clears pan and scale lock, and turning pan or scale lock on clears auto-scale,
 * before the plots are updated. The constructor stores the callbacks for adding events and metric
 * markers, builds the commands and dropdown menus, and creates the panel view last. After
 * RemoveReferences, any path that reaches _plotterViewModel or those callbacks throws a
 * NullReferenceException.
 */
using Plotter.ViewModel.DropdownMenu;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;
using SciChart.Charting.Visuals.Axes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Input;
using Plotter.View;
using SciChart.Data.Model;
using System.Windows.Automation.Peers;
using System.Collections.ObjectModel;

namespace Plotter.ViewModel.PlotControls
{
    abstract class CustomPlotsControlPanelViewModel : PropertyChangedBase
    {
        public CustomPlotsControlPanel View { get; }

        /// <summary>
        /// Setting this makes the reset command re-query CanExecute, so a bound button enables or
        /// disables at once. The constructor writes the field directly instead of going through
        /// this setter.
        /// </summary>
        protected bool CanResetView
        {
            get => _canResetView;
            set
            {
                _canResetView = value;
                _resetViewCommand?.InvokeCanExecuteChanged();
            }
        }

        /// <summary>
        /// A zero is stored as 0.05, the smallest size UpdateCurrentXZoomSize forwards, so a slider
        /// at 0 gives plots a 0.05 window. Values above 30 or below 0.05 are stored here but are
        /// not passed to the plots.
        /// </summary>
        public double CurrentScrollingXZoomValue
        {
            get => _currentXZoom;
            set
            {
                SetProperty(ref _currentXZoom, (value == 0 ? 0.05 : value));
                UpdateCurrentXZoomSize();
            }
        }

        /// <summary>
        /// Pan and auto-scale exclude each other. Selecting pan first sets auto-scale to false,
        /// which runs UpdateYAutoScale(false) on every plot and re-enables y drag there. Only after
        /// that is the pan state sent to each plot.
        /// </summary>
        public bool IsPanSelected
        {
            get => _isPanSelected;
            set
            {
                SetProperty(ref _isPanSelected, value);
                if (_isPanSelected && IsYAxisAutoScale)
                {
                    IsYAxisAutoScale = false;
                }
                UpdatePanSelection();
            }
        }

        /// <summary>
        /// Starts from the constructor argument and can only be changed by subclasses.
        /// </summary>
        public bool IsXAxisControlsVisible
        {
            get => _isXAxisControlsVisible;
            protected set
            {
                SetProperty(ref _isXAxisControlsVisible, value);
            }
        }

        /// <summary>
        /// Turning auto-scale on clears scale lock, which unbinds the y ranges, and clears pan
        /// before auto-range is applied. The nested setters do not recurse back into this one,
        /// because each clears the other flag only when its own new value is true.
        /// </summary>
        public bool IsYAxisAutoScale
        {
            get => _isYAxisAutoScale;
            set
            {
                SetProperty(ref _isYAxisAutoScale, value);
                if (_isYAxisAutoScale && IsYAxisScaleLock)
                {
                    IsYAxisScaleLock = false;
                }
                if (_isYAxisAutoScale && IsPanSelected)
                {
                    IsPanSelected = false;
                }
                UpdateYAutoScale();
            }
        }

        /// <summary>
        /// LinkYAxisCustomRange runs for both true and false: it binds the shared ranges when
        /// locking and detaches them when unlocking.
        /// </summary>
        public bool IsYAxisScaleLock
        {
            get => _isScaleLockSelected;
            set
            {
                SetProperty(ref _isScaleLockSelected, value);
                if (_isScaleLockSelected && IsYAxisAutoScale)
                {
                    IsYAxisAutoScale = false;
                }
                LinkYAxisCustomRange();
            }
        }

        /// <summary>
        /// The inverse is recomputed only for a nonzero value, for example 0.5 gives 2. Setting 0
        /// leaves the previous inverse in place.
        /// </summary>
        public double MetricsDeltaT
        {
            get => _metricsDeltaT;
            set
            {
                SetProperty(ref _metricsDeltaT, value);
                if (_metricsDeltaT != 0)
                    MetricsInverseDeltaT = 1 / _metricsDeltaT;
            }
        }

        public double MetricsInverseDeltaT
        {
            get => _metricsInverseDeltaT;
            private set
            {
                SetProperty(ref _metricsInverseDeltaT, value);
            }
        }

        public string ResetViewButtonText
        {
            get => _resetViewButtonText;
            private set
            {
                SetProperty(ref _resetViewButtonText, value);
            }
        }

        public DropdownMenuViewModel MetricsMenu { get; }

        public DropdownMenuViewModel YAxisMenu { get; }

        public ICommand AddEventCommand => _addEventCommand;
        
        public ICommand ResetViewCommand => _resetViewCommand;

        public ICommand UndoCommand => _undoCommand;
        
        private readonly DelegateCommand _addEventCommand;
        private readonly DelegateCommand _resetViewCommand;
        private readonly DelegateCommand _undoCommand;

        /// <summary>
        /// These callbacks are supplied by the owner and are called without a null check by
        /// OnAddEvent, OnAddX1 and OnAddX2.
        /// </summary>
        private Action<string> _addEvent;
        private Action<string> _addMetricIndicator;

        protected PlotterViewModel _plotterViewModel;

        private string _resetViewButtonText;

        private bool _canResetView;
        private bool _isPanSelected;
        private bool _isScaleLockSelected;
        private bool _isXAxisControlsVisible;
        private bool _isYAxisAutoScale;
        /// <summary>
        /// These record whether the X1 and X2 markers have been added; the metrics panes are shown
        /// once both are. Only the constructor sets them back to false.
        /// </summary>
        private bool _metrics1Active;
        private bool _metrics2Active;

        private double _currentXZoom;
        private double _metricsDeltaT;
        private double _metricsInverseDeltaT;

        /// <summary>
        /// Numbers the events this panel adds, so the first one is labelled "E1", the next "E2" and
        /// so on.
        /// </summary>
        private int _eventCounter;

        /// <summary>
        /// Every per-plot update loops over this list. OnWindowIntervalChanged reads element 0, so
        /// the list must not be empty when that event fires.
        /// </summary>
        protected abstract List<CustomStackedPlotViewModel> GetStackedPlots();

        public abstract void OnCollectionModeChanged(object sender, EventArgs e);

        public abstract void OnResetView(object commandParameter);
        public abstract void OnUndoCommand(object commandParameter);
        public abstract void OnRedoCommand(object commandParameter);

        public abstract void OnAddX1Cursor(object commandParameter);
        public abstract void OnAddX2Cursor(object commandParameter);

        /// <summary>
        /// Fields are assigned directly rather than through their properties, so no setter runs
        /// here. As a result the abstract GetStackedPlots is not called while the subclass
        /// constructor has not yet run.
        /// </summary>
        public CustomPlotsControlPanelViewModel(PlotterViewModel plotterViewModel, Action<string> addEvent, Action<string> addMetricIndicator, string resetViewText, bool IsXAxisControlsVisible)
        {
            _addEvent = addEvent;
            _addMetricIndicator = addMetricIndicator;
            _plotterViewModel = plotterViewModel;
            _isXAxisControlsVisible = IsXAxisControlsVisible;
            _resetViewButtonText = resetViewText;

            _canResetView = false;
            _isPanSelected = false;
            _isScaleLockSelected = false;
            _isYAxisAutoScale = false;
            _metrics1Active = false;
            _metrics2Active = false;
            _currentXZoom = 10;
            _eventCounter = 0;

            _addEventCommand = new DelegateCommand(OnAddEvent);
            // The reset command is enabled only while CanResetView is true, and it starts
            // disabled.
            _resetViewCommand = new DelegateCommand(OnResetView, (object _) => CanResetView);
            _undoCommand = new DelegateCommand(OnUndoCommand);

            MetricsMenu = new DropdownMenuViewModel(new System.Collections.ObjectModel.ObservableCollection<DropdownMenuItemViewModel>()
            {
                new DropdownMenuItemViewModel("Toggle Metrics Visibility", new DelegateCommand(OnToggleMetricsPanes)),
                new DropdownMenuItemViewModel("Show X1 Marker (F3)", new DelegateCommand(OnAddX1)) { StaysOpenOnClick = true },
                new DropdownMenuItemViewModel("Show X2 Marker (F4)", new DelegateCommand(OnAddX2)) { StaysOpenOnClick = true }
            });
            // In Normal plot mode the y-axis menu offers Go To Bounds and Zoom To Data; in any
            // other mode it offers only Zoom To Data.
            if (_plotterViewModel.PlotMode == PlotterViewModel.Mode.Normal)
                YAxisMenu = new DropdownMenuViewModel(new System.Collections.ObjectModel.ObservableCollection<DropdownMenuItemViewModel>()
                {
                    new DropdownMenuItemViewModel("Go To Bounds", "Set the y-axis range to the max range", new DelegateCommand(OnYAxisBounds)),
                    new DropdownMenuItemViewModel("Zoom To Data", "Set the y-axis range to the y range of the currently visible data", new DelegateCommand(OnQuickAutoScale))
                });
            else
                YAxisMenu = new DropdownMenuViewModel(new System.Collections.ObjectModel.ObservableCollection<DropdownMenuItemViewModel>()
                {
                    new DropdownMenuItemViewModel("Zoom To Data", "Set the y-axis range to the y range of the currently visible data", new DelegateCommand(OnQuickAutoScale))
                });

            // The view is created after the commands and menus exist, so its bindings find them
            // when the view takes this as its data context.
            View = new CustomPlotsControlPanel()
            {
                DataContext = this
            };
        }

        /// <summary>
        /// Drops the links to the plotter, the callbacks and the menus' references. The commands
        /// and setters that use them must not run after this call.
        /// </summary>
        internal void RemoveReferences()
        {
            _plotterViewModel = null;
            _addEvent = null;
            _addMetricIndicator = null;
            MetricsMenu.ClearReferences();
            YAxisMenu.ClearReferences();
        }

        /// <summary>
        /// For each channel-type key and each y axis of each plot: when locked, binds the axis's
        /// VisibleRange to that type's shared binding. This happens only if the type is not
        /// "ANALOG", the axis name contains the type string, and the axis is not itself the
        /// binding's Source. When unlocked, it detaches the range; that branch repeats for every
        /// key.
        /// </summary>
        private void LinkYAxisCustomRange()
        {
            foreach (var ct in _plotterViewModel.channelTypeBindings.Keys)
            {
                foreach (var plot in GetStackedPlots())
                {
                    foreach (NumericAxis yAxis in plot.PlotViewModel.YAxes)
                    {
                        if (IsYAxisScaleLock)
                        {
                            //Bind the y axis range to the binding for the specific channel type
                            if (!ct.Equals("ANALOG") && _plotterViewModel.channelTypeBindings[ct].Source != yAxis && yAxis.Name.Contains(ct))
                            {
                                // SetBinding replaces any earlier binding, so an axis whose name
                                // contains several type strings ends up bound to the last matching
                                // key.
                                BindingOperations.SetBinding(yAxis, AxisCore.VisibleRangeProperty, _plotterViewModel.channelTypeBindings[ct]);
                            }
                        }
                        else
                        {
                            //Remove the value binding on y axis range to act as its own individual y axis range
                            var temp = (DoubleRange)yAxis.VisibleRange;
                            // The range is read above before ClearBinding because clearing drops
                            // the bound value. Reassigning it below leaves the axis showing the
                            // same span, no longer tied to the other axes of its channel type.
                            BindingOperations.ClearBinding(yAxis, AxisCore.VisibleRangeProperty);
                            yAxis.VisibleRange = new DoubleRange(temp.Min, temp.Max);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sizes in [0.05, 30] are forwarded. For example, 45 stays in the property while
        /// every plot keeps its previous window size.
        /// </summary>
        private void UpdateCurrentXZoomSize()
        {
            foreach (var plot in GetStackedPlots())
            {
                if (CurrentScrollingXZoomValue <= 30 && CurrentScrollingXZoomValue >= 0.05)
                {
                    plot.PlotViewModel.ViewportManager.SetWindowSize(CurrentScrollingXZoomValue);
                }
            }
        }

        private void UpdatePanSelection()
        {
            foreach (var plot in GetStackedPlots())
            {
                plot.PlotViewModel.UpdatePanSelection(IsPanSelected);
            }
        }

        private void UpdateYAutoScale()
        {
            foreach (var plot in GetStackedPlots())
            {
                plot.PlotViewModel.UpdateYAutoScale(IsYAxisAutoScale);
            }
        }

        private void SetMetricsPanesVisibility(bool areVisible)
        {
            foreach (var plot in GetStackedPlots())
            {
                plot.SetMetricsPanesVisibility(areVisible);
            }
        }

        /// <summary>
        /// Each plot is flipped from its own AreMetricsPanesExpanded, so plots that start in
        /// different states stay opposite.
        /// </summary>
        private void ToggleMetricsPanesVisibility()
        {
            foreach (var plot in GetStackedPlots())
            {
                plot.SetMetricsPanesVisibility(!plot.AreMetricsPanesExpanded);
            }
        }

        /// <summary>
        /// Copies the first plot's window size into the property, whose setter pushes it to every
        /// plot and keeps all of them in step with plot 0.
        /// </summary>
        public void OnWindowIntervalChanged(object sender, EventArgs e)
        {
            CurrentScrollingXZoomValue = GetStackedPlots()[0].PlotViewModel.ViewportManager.WindowSize;
        }

        private void OnAddEvent(object commandParameter)
        {
            // Pre-increment, so the first event added is "E1".
            _addEvent("E" + (++_eventCounter));
        }

        /// <summary>
        /// Shows the metrics panes only once X2 has also been added, so adding both markers in
        /// either order shows them. A repeated add shows them again.
        /// </summary>
        protected void OnAddX1(object commandParameter)
        {
            _addMetricIndicator(PlotterViewModel.METRICS_X_START_LABEL);
            _metrics1Active = true;
            if (_metrics2Active)
            {
                SetMetricsPanesVisibility(true);
            }
        }

        protected void OnAddX2(object commandParameter)
        {
            _addMetricIndicator(PlotterViewModel.METRICS_X_END_LABEL);
            _metrics2Active = true;
            if (_metrics1Active)
            {
                SetMetricsPanesVisibility(true);
            }
        }

        /// <summary>
        /// Auto-scale is switched off first, which sets AutoRange.Never, so the one-off rescale
        /// below stays in place rather than being overtaken by continuous auto-ranging.
        /// </summary>
        private void OnQuickAutoScale(object commandParameter)
        {
            if (IsYAxisAutoScale) IsYAxisAutoScale = false;
            foreach (var plot in GetStackedPlots())
            {
                plot.PlotViewModel.QuickYAutoScale();
            }
        }
        /// <summary>
        /// Same ordering as Zoom To Data: auto-scale is turned off before each plot is sent to its
        /// y bounds.
        /// </summary>
        private void OnYAxisBounds(object commandParameter)
        {
            if (IsYAxisAutoScale) IsYAxisAutoScale = false;
            foreach (var plot in GetStackedPlots())
            {
                plot.PlotViewModel.GoToYBounds();
            }
        }

        private void OnToggleMetricsPanes(object commandParameter)
        {
            ToggleMetricsPanesVisibility();
        }
    }
}
