/*
 * Control bar used when the streaming API is present: adds preview and start/stop commands from
 * the API, a button text and an IsStreaming flag that follow the application state, and a live
 * stream timer. Each time the state becomes Stream, a fresh timer bound to the RfPipeline replaces
 * the old one and counts from zero.
 */
using System;
using System.Windows.Input;
using EldaDex.Plotter;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.View.UserControls.Plot;

namespace Plot_and_Store.ViewModel.Plots
{
    internal class StreamingPlotsControlBarViewModel : Abstract.PlotsControlBarViewModelBase
    {
        private readonly SolmeLixService _api;

        private string _startStopButtonText;

        public StreamingPlotsControlBarViewModel(ApplicationStateViewModel applicationState, PlotterBridge plotter, PlotView plotView, SolmeLixService api)
            : base(applicationState, plotter, plotView)
        {
            _api = api;
            PreviewCommand = _api.SignalPreviewCommand;
            StartStopCommand = _api.StartStopCommand;
            // Runs after _api is set because the override below uses it; the base constructor does
            // not call this itself.
            UpdatePlotsControlBar();
        }

        public bool IsStreaming => _applicationState.State == ApplicationState.Stream;

        public string StartStopButtonText
        {
            get => _startStopButtonText;
            set => SetProperty(ref _startStopButtonText, value);
        }

        public ICommand PreviewCommand { get; }

        public ICommand StartStopCommand { get; }

        protected override async void OnClosePlots(object commandParameter)
        {
            if (_applicationState.State == ApplicationState.Preview)
            {
                // A running preview is stopped and awaited before the state goes back to Idle.
                await _api.StopPreviewStreamingAsync();
            }
            base.OnClosePlots(commandParameter);
        }

        protected override void UpdatePlotsControlBar()
        {
            base.UpdatePlotsControlBar();
            // IsStreaming is computed from State, so it is re-announced on every state update.
            RaisePropertyChanged(nameof(IsStreaming));
            if (_applicationState.State == ApplicationState.Stream)
            {
                StartStopButtonText = "Stop";
                // The StreamTimer setter unsubscribes the previous timer from the pipeline, so
                // only this new one counts data events.
                StreamTimer = new StreamTimerViewModel(_api.RfPipeline);
            }
            else
            {
                StartStopButtonText = "Start Collection";
            }
        }
    }
}
