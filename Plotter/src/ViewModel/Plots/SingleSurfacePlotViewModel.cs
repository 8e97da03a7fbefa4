/*
 * View model for one chart surface. It holds the surface's series, annotations and y axes, the
 * zoom and pan modifier flags its view binds to, and its expand and full-screen state. The private
 * constructor sets the defaults; the public one then stores the options and the parent stacked
 * plot and creates the SingleSurfacePlot view last. Expanding removes the sibling views from the
 * parent UniformGrid so this one fills a single row, and resetting asks the parent to rebuild its
 * stack. Full screen does the same and also raises FullScreen with the enclosing stacked plot
 * attached.
 */
using Plotter.Events;
using Plotter.View.Plots;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Plotter.ViewModel.Plots
{
    public class SingleSurfacePlotViewModel : PropertyChangedBase
    {
        public ObservableCollection<TaltarexChannelRenderableSeriesViewModel> RenderableSeriesViewModels { get; }

        public ObservableCollection<IAnnotationViewModel> Annotations { get; }

        public int PlotIndex { get; }

        public SingleSurfacePlot View { get; }

        public bool IsCursorModifierEnabled { get; }

        public bool IsMouseWheelZoomEnabled
        {
            get => _isMouseWheelZoomEnabled;
            set { SetProperty(ref _isMouseWheelZoomEnabled, value); }
        }

        public bool IsRubberZoomEnabled
        {
            get => _isRubberZoomEnabled;
            set { SetProperty(ref _isRubberZoomEnabled, value); }
        }

        public bool IsRubberZoomXAxisOnly { get; }

        public bool IsYDragEnabled
        {
            get => _isYDragEnabled;
            set { SetProperty(ref _isYDragEnabled, value); }
        }

        public List<SidePanelMetricsDataBinding> ChannelInfoPanel
        {
            get => _channelInfoPanel;
            set { SetProperty(ref _channelInfoPanel, value); }
        }

        public bool IsYPanEnabled
        {
            get => _isYPanEnabled;
            set { SetProperty(ref _isYPanEnabled, value); }
        }

        public bool IsZoomExtentsEnabled { get; }

        public bool IsZoomPanEnabled
        {
            get => _isZoomPanEnabled;
            set { SetProperty(ref _isZoomPanEnabled, value); }
        }

        /// <summary>
        /// Computed from IsFullScreen; that setter raises the change notification for this
        /// property.
        /// </summary>
        public string FullScreenText
        {
            get
            {
                if (IsFullScreen)
                    return "Reset";
                else
                    return "Full Screen";
            }
        }

        public string ExpandButtonText
        {
            get => _expandbuttontext;
            set
            {
                SetProperty(ref _expandbuttontext, value);
            }
        }

        /// <summary>
        /// This setter does not call SetProperty, so no notification is raised for IsFullScreen
        /// itself, only for FullScreenText. The expand command is disabled while full screen is on.
        /// </summary>
        public bool IsFullScreen
        {
            get => _isFullScreen;
            set
            {
                _isFullScreen = value;
                OnPropertyChanged("FullScreenText");
                IsExpandEnabled = !value;
            }
        }

        /// <summary>
        /// Also makes the expand command re-query CanExpandPlot, which reads this field, so the
        /// bound button updates at once.
        /// </summary>
        public bool IsExpandEnabled
        {
            get => _isExpandEnabled;
            set
            {
                SetProperty(ref _isExpandEnabled, value);
                _expandPlotCommand.InvokeCanExecuteChanged();
                OnPropertyChanged("IsExpandEnabled");
            }
        }

        public ItemsPanelTemplate LeftAxesPanelTemplate
        {
            get => _leftAxesPanelTemplate;
            set
            {
                SetProperty(ref _leftAxesPanelTemplate, value);
            }
        }

        public ActionType MouseWheelZoomActionType
        {
            get => _mouseWheelZoomActionType;
            set
            {
                SetProperty(ref _mouseWheelZoomActionType, value);
            }
        }

        public XyDirection MouseWheelZoomXyDirection
        {
            get => _mouseWheelZoomXyDirection;
            set
            {
                SetProperty(ref _mouseWheelZoomXyDirection, value);
            }
        }

        public ItemsPanelTemplate RightAxesPanelTemplate
        {
            get => _rightAxesPanelTemplate;
            set
            {
                SetProperty(ref _rightAxesPanelTemplate, value);
            }
        }

        public CustomViewportManager ViewportManager
        {
            get => _viewportManager;
            set
            {
                SetProperty(ref _viewportManager, value);
            }
        }

        /// <summary>
        /// Because IRange is an interface, != compares references, so a new range object with equal
        /// bounds still reaches SetProperty.
        /// </summary>
        public IRange XAxisVisibleRange
        {
            get => _xAxisVisibleRange;
            set
            {
                if (_xAxisVisibleRange != value)
                    SetProperty(ref _xAxisVisibleRange, value);
            }
        }

        public Visibility XAxisVisibility
        {
            get => _xAxisVisibility;
            set
            {
                SetProperty(ref _xAxisVisibility, value);
            }
        }

        /// <summary>
        /// Mirrors the axes added to the surface through AddYAxis; UpdateYAutoScale changes only
        /// the axes in this list.
        /// </summary>
        public List<NumericAxis> YAxes { get; }

        public ExecuteOn ZoomPanExecuteOn
        {
            get => _zoomPanExecuteOn;
            set
            {
                SetProperty(ref _zoomPanExecuteOn, value);
            }
        }

        public XyDirection ZoomPanXyDirection
        {
            get => _zoomPanXyDirection;
            set
            {
                SetProperty(ref _zoomPanXyDirection, value);
            }
        }

        /// <summary>
        /// Raised at the end of OnFullScreen and emptied by ClearReferences.
        /// </summary>
        public event EventHandler<FullScreenEvent> FullScreen;

        public ICommand ExpandPlotCommand => _expandPlotCommand;

        public ICommand FullScreenCommand => _fullScreenCommand;

        private readonly DelegateCommand _expandPlotCommand;
        private readonly DelegateCommand _fullScreenCommand;

        /// <summary>
        /// The owning stacked plot, used by ResetPlot and OnFullScreen; it is null after
        /// ClearReferences.
        /// </summary>
        private BaseStackedPlotViewModel _baseStackedPlotViewModel;

        private bool _isMouseWheelZoomEnabled;
        private bool _isRubberZoomEnabled;
        private bool _isYDragEnabled;
        private bool _isYPanEnabled;
        private bool _isZoomPanEnabled;

        /// <summary>
        /// Decides whether the expand command expands the plot or resets the layout.
        /// </summary>
        private bool _isExpanded;
        private bool _isFullScreen;
        private bool _isExpandEnabled;
        private string _expandbuttontext;

        private ItemsPanelTemplate _leftAxesPanelTemplate;

        private ActionType _mouseWheelZoomActionType;
        private XyDirection _mouseWheelZoomXyDirection;

        private ItemsPanelTemplate _rightAxesPanelTemplate;

        private CustomViewportManager _viewportManager;

        private IRange _xAxisVisibleRange;
        private Visibility _xAxisVisibility;

        private ExecuteOn _zoomPanExecuteOn;
        private XyDirection _zoomPanXyDirection;

        private List<SidePanelMetricsDataBinding> _channelInfoPanel;

        /// <summary>
        /// Public entry point; the private constructor runs first, so the defaults it sets (commands,
        /// modifier flags) exist before these options are stored, and the view is created last.
        /// </summary>
        public SingleSurfacePlotViewModel(int plotIndex, XyDirection zoomPanXyDirection, bool isRubberZoomXAxisOnly, bool isZoomExtentsEnabled, bool isCursorModifierEnabled, BaseStackedPlotViewModel baseStackedPlotViewModel)
            : this(plotIndex)
        {
            ZoomPanXyDirection = zoomPanXyDirection;
            IsRubberZoomXAxisOnly = isRubberZoomXAxisOnly;
            IsZoomExtentsEnabled = isZoomExtentsEnabled;
            IsCursorModifierEnabled = isCursorModifierEnabled;
            _baseStackedPlotViewModel = baseStackedPlotViewModel;
            // The view takes this instance as its data context; anything it binds to on load must
            // already be set above it.
            View = new SingleSurfacePlot(this, PlotIndex);
        }

        /// <summary>
        /// Defaults: mouse-wheel zoom in X only, rubber-band zoom and y drag on, y pan off,
        /// zoom-pan on the left button, and the x axis collapsed. The expand command is created
        /// here, before the IsExpandEnabled setter could need it.
        /// </summary>
        private SingleSurfacePlotViewModel(int plotIndex)
        {
            PlotIndex = plotIndex;
            Annotations = new ObservableCollection<IAnnotationViewModel>();
            RenderableSeriesViewModels = new ObservableCollection<TaltarexChannelRenderableSeriesViewModel>();
            YAxes = new List<NumericAxis>();
            IsMouseWheelZoomEnabled = true;
            IsRubberZoomEnabled = true;
            IsYDragEnabled = true;
            IsYPanEnabled = false;
            IsZoomPanEnabled = true;
            MouseWheelZoomActionType = ActionType.Zoom;
            MouseWheelZoomXyDirection = XyDirection.XDirection;
            XAxisVisibility = Visibility.Collapsed;
            ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;

            //initialize commands
            _expandPlotCommand = new DelegateCommand(OnExpandPlot, CanExpandPlot);
            _fullScreenCommand = new DelegateCommand(OnFullScreen);

            // Initial state: not expanded, not full screen, expand allowed, and the button reads
            // "Expand".
            _expandbuttontext = "Expand";
            _isExpanded = false;
            _isFullScreen = false;
            _isExpandEnabled = true;
        }

        /// <summary>
        /// Adds the axis both to the surface and to YAxes so auto-scaling reaches every axis drawn.
        /// It uses View, so it can only be called once the public constructor has finished.
        /// </summary>
        public void AddYAxis(NumericAxis yAxis)
        {
            View.plotSurface.YAxes.Add(yAxis);
            YAxes.Add(yAxis);
        }

        /// <summary>
        /// On: every axis is set to AutoRange.Always and y drag is disabled. Off: every axis is set
        /// to AutoRange.Never and drag is re-enabled, and each axis keeps the range it currently
        /// shows.
        /// </summary>
        public void UpdateYAutoScale(bool isAutoRange)
        {
            if (isAutoRange)
            {
                IsYDragEnabled = false;
                foreach (var yAxis in YAxes)
                    yAxis.AutoRange = AutoRange.Always;
            }
            else
            {
                IsYDragEnabled = true;
                foreach (var yAxis in YAxes)
                    yAxis.AutoRange = AutoRange.Never;
            }
        }

        /// <summary>
        /// For memory optimization purposes
        /// </summary>
        public void ClearReferences()
        {
            _baseStackedPlotViewModel = null;
            FullScreen = null;
            View.DataContext = null;
        }

        /// <summary>
        /// Exact comparison of series names; returns on the first match and returns false for an
        /// empty collection.
        /// </summary>
        public bool ContainsChannelName(string name)
        {
            foreach (var rs in RenderableSeriesViewModels)
            {
                if (rs.DataSeries.SeriesName == name)
                    return true;
            }
            return false;
        }

        private void OnExpandPlot(object commandParameter)
        {
            if (!_isExpanded)
                ExpandPlot();
            else
                ResetPlot();
            return;
        }

        private bool CanExpandPlot(object commandParameter)
        {
            return _isExpandEnabled;
        }

        /// <summary>
        /// Flips IsFullScreen first, so the expand or reset below and the event both see the new
        /// state.
        /// </summary>
        private void OnFullScreen(object commandParameter)
        {
            IsFullScreen = !IsFullScreen;
            if (IsFullScreen)
                ExpandPlot();
            else
                ResetPlot();

            FullScreenEvent fs = new FullScreenEvent();
            fs.isFullScreen = IsFullScreen;
            // Walks up from the parent stacked plot's view. Its Parent must be a Grid whose Parent
            // is a CustomStackedPlot, otherwise this line throws.
            fs.fullscreenplot = (CustomStackedPlot)(_baseStackedPlotViewModel.View.Parent as Grid).Parent;
            fs.SingleSurfacePlotViewModel = this;
            FullScreen?.Invoke(this, fs);
        }

        /// <summary>
        /// The parent must be a UniformGrid. Clearing it removes every sibling plot view; this view
        /// is added back alone, and Rows = 1 lets it fill the grid. Siblings return only when
        /// ResetPlot calls the parent's AddAllPlotsToStack.
        /// </summary>
        private void ExpandPlot()
        {

            var parent = (UniformGrid)View.Parent;
            //remove from the stack, add it to the stack panel
            parent.Children.Clear();
            parent.Children.Add(View);
            parent.Rows = 1;
            _isExpanded = true;
            ExpandButtonText = "Reset";
        }

        /// <summary>
        /// What gets restored depends on the parent's AddAllPlotsToStack. This method only updates
        /// the button text and the expanded flag.
        /// </summary>
        private void ResetPlot()
        {
            _baseStackedPlotViewModel.AddAllPlotsToStack();
            ExpandButtonText = "Expand";
            _isExpanded = false;
        }
    }
}
