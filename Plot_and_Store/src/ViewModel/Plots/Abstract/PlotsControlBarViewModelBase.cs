/*
 * Base for the plot control bars that react to the shared application state. Each State change
 * re-queries the close command and calls UpdatePlotsControlBar, which sets a status text and
 * rebuilds the plot view's control and overview panels from the plotter. Derived classes add their
 * own buttons and stream timer behavior by overriding UpdatePlotsControlBar and OnClosePlots. The
 * constructor only subscribes, so derived constructors call UpdatePlotsControlBar themselves for
 * the initial state.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using EldaDex.Plotter;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Utility;
using Plot_and_Store.View.UserControls.Plot;

namespace Plot_and_Store.ViewModel.Plots.Abstract
{
    /// <summary>
    /// Handles the state changes of the UI
    /// </summary>
    internal abstract class PlotsControlBarViewModelBase : PropertyChangedBase
    {
        protected readonly ApplicationStateViewModel _applicationState;
        protected readonly PlotterBridge _plotter;
        protected readonly PlotView _plotView;

        private readonly DelegateCommand _closePlotsCommand;

        private string _appStateText;
        /// <summary>
        /// Starts as a fixed zero-length timer so StreamTimer is never null; derived classes
        /// replace it.
        /// </summary>
        protected StreamTimerViewModel _streamTimer = new StreamTimerViewModel(0);

        protected PlotsControlBarViewModelBase(ApplicationStateViewModel applicationState, PlotterBridge plotter, PlotView plotView)
        {
            _applicationState = applicationState;
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;

            _plotter = plotter;

            _plotView = plotView;

            _closePlotsCommand = new DelegateCommand(OnClosePlots, CanClosePlots);
        }

        public string AppStateText
        {
            get => _appStateText;
            set => SetProperty(ref _appStateText, value);
        }

        public StreamTimerViewModel StreamTimer
        {
            get => _streamTimer;
            protected set
            {
                // The old timer is released only when the value really changes, so setting the
                // same instance does not cut off its own pipeline subscription.
                StreamTimerViewModel toDispose = _streamTimer;
                if (SetProperty(ref _streamTimer, value))
                {
                    toDispose.Unsubscribe();
                }
            }
        }

        public ICommand ClosePlotsCommand => _closePlotsCommand;

        private bool CanClosePlots(object commandParameter)
        {
            return _applicationState.CanExitPlotView;
        }

        protected virtual void OnClosePlots(object commandParameter)
        {
            _applicationState.State = ApplicationState.Idle;
        }

        protected virtual void UpdatePlotsControlBar()
        {
            // States not listed here keep the previous text and panels; Unknown changes only the
            // text.
            switch (_applicationState.State)
            {
                case ApplicationState.Preview:
                    AppStateText = "Previewing Signals";
                    ShowLivePlotControls();
                    break;

                case ApplicationState.PostStream:
                    AppStateText = "Post-Collection";
                    ShowPostPlotControls();
                    break;

                case ApplicationState.Shpf:
                    AppStateText = "SHPF Plot";
                    ShowPostPlotControls();
                    break;

                case ApplicationState.Stream:
                    AppStateText = "Recording";
                    ShowLivePlotControls();
                    break;

                case ApplicationState.TriggerArmed:
                    AppStateText = "Waiting for trigger...";
                    ShowLivePlotControls();
                    break;

                case ApplicationState.Unknown:
                    AppStateText = "State Error";
                    break;
            }
        }

        /// <summary>
        /// Live states get only the control panel; the overview panel is emptied.
        /// </summary>
        private void ShowLivePlotControls()
        {
            _plotView.control.Children.Clear();
            _plotView.overview.Children.Clear();
            _plotView.control.Children.Add(_plotter.GetPlotControlPanel());
        }

        /// <summary>
        /// Post-collection and Shpf views also add the chart overview, always for index 0.
        /// </summary>
        private void ShowPostPlotControls()
        {
            _plotView.control.Children.Clear();
            _plotView.overview.Children.Clear();
            _plotView.control.Children.Add(_plotter.GetPlotControlPanel());
            _plotView.overview.Children.Add(_plotter.GetChartOverview(0));
        }

        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The close command's availability reads CanExitPlotView, which depends on State,
            // hence the re-query before the bar is rebuilt.
            if (e.PropertyName == nameof(ApplicationStateViewModel.State))
            {
                _closePlotsCommand?.InvokeCanExecuteChanged();
                UpdatePlotsControlBar();
            }
        }
    }
}
