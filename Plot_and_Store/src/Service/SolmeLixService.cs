using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Bridge;
using SolmeLix.Events;
using EldaDex.API;
using EldaDex.Plotter;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Model;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;

namespace Plot_and_Store.Service
{
    /// <summary>
    /// Previews and records through the RF pipeline and moves the application state along:
    /// Idle or PostStream -> Preview; -> Stream (or TriggerArmed until the start trigger) ->
    /// PostStream. The plot of a finished recording is drawn by the pipeline controller's disarm
    /// (PlotterBridge.PlotShpfPostCollection), so the plotter is not called again here.
    /// </summary>
    internal class SolmeLixService
    {
        private readonly ApplicationStateViewModel _applicationState;
        private readonly DelsysParameters _delsysParameters;
        private readonly OverlayViewModel _overlay;
        private readonly StreamingInfoModel _streamingInfo;

        private readonly DelegateCommand _signalPreviewCommand;
        private readonly DelegateCommand _startStopCommand;

        public event EventHandler StreamCompleted;

        public SolmeLixService(ApplicationStateViewModel applicationState, RfPipelineController rfPipeline, PlotterBridge plotter, DelsysParameters delsysParameters, OverlayViewModel overlay, StreamingInfoModel streamingInfo)
        {
            _applicationState = applicationState;
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;
            RfPipeline = rfPipeline;
            _delsysParameters = delsysParameters;
            _overlay = overlay;
            _streamingInfo = streamingInfo;

            _signalPreviewCommand = new DelegateCommand(OnSignalPreview, CanSignalPreview);
            _startStopCommand = new DelegateCommand(OnStartStop, CanStartStop);
        }

        public RfPipelineController RfPipeline { get; }

        public ICommand SignalPreviewCommand => _signalPreviewCommand;

        /// <summary>
        /// Starts a recording, or stops (and disarms) the one running or armed.
        /// </summary>
        public ICommand StartStopCommand => _startStopCommand;

        /// <summary>
        /// Stops the preview stream; the caller sets the next state.
        /// </summary>
        public Task StopPreviewStreamingAsync()
        {
            return RfPipeline.StopStreamAsync();
        }

        private bool IsRecording => _applicationState.State == ApplicationState.Stream || _applicationState.State == ApplicationState.TriggerArmed;

        /// <summary>
        /// A preview starts from the collection tab or after a recording, never during a stream, and
        /// only while the sensor list is idle.
        /// </summary>
        private bool CanSignalPreview(object commandParameter)
        {
            return (_applicationState.State == ApplicationState.Idle || _applicationState.State == ApplicationState.PostStream) && _applicationState.IsSensorListIdle;
        }

        private bool CanStartStop(object commandParameter)
        {
            return CanSignalPreview(commandParameter) || _applicationState.State == ApplicationState.Preview || IsRecording;
        }

        private async void OnSignalPreview(object commandParameter)
        {
            RfPipeline.PreviewMode = true;
            if (!await ConfigureAsync())
                return;
            _applicationState.State = ApplicationState.Preview;
            await RfPipeline.StartStreamAsync();
        }

        private async void OnStartStop(object commandParameter)
        {
            if (IsRecording)
                await StopRecordingAsync();
            else
                await StartRecordingAsync();
        }

        /// <summary>
        /// False when the pipeline could not be configured; nothing is streamed then.
        /// </summary>
        private async Task<bool> ConfigureAsync()
        {
            if (!await RfPipeline.ConfigureBridge())
                return false;
            RfPipeline.InitializeDefaultPlotterConfiguration();
            return true;
        }

        /// <summary>
        /// Nothing is recorded when the trial folder can't be written to, when the user declines
        /// to overwrite the trial already stored under the same name and number, or when the
        /// pipeline can't be configured.
        /// </summary>
        private async Task StartRecordingAsync()
        {
            if (!RfPipeline.FileWriter.HasDirectoryWriteAccess())
            {
                MessageBox.Show("File writing to the selected directory is unauthorized.", "Please update to an authorized directory before starting collection", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var info = _delsysParameters.ProjectInfo;
            if (RfPipeline.FileWriter.WouldNextStreamOverwrite()
                && MessageBox.Show($"Would you like to overwrite {info.TrialName}_{info.TrialNumber}?", "File Exists", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            if (_applicationState.State == ApplicationState.Preview)
                await StopPreviewStreamingAsync();

            RfPipeline.PreviewMode = false;
            if (!await ConfigureAsync())
            {
                // A preview stopped above has ended.
                if (_applicationState.State == ApplicationState.Preview)
                    _applicationState.State = ApplicationState.Idle;
                return;
            }
            // A timed collection or a stop trigger ends the run on the pipeline's side.
            RfPipeline.DelsysPipeline.CollectionComplete += OnCollectionComplete;

            if (RfPipeline.StartTrigger)
            {
                RfPipeline.CollectionDataReady += OnTriggeredDataReady;
                _applicationState.State = ApplicationState.TriggerArmed;
                await RfPipeline.StartStreamAsync();
            }
            else if (_streamingInfo.DoDelayStream)
            {
                var countdown = new LoadingOverlayViewModel();
                _overlay.Show(countdown);
                _applicationState.State = ApplicationState.Stream;
                // The raiser reports the seconds left, then int.MinValue once data is passed on.
                await RfPipeline.StartDelayedStreamAsync(_streamingInfo.StreamDelayAmount, new Progress<int>(secondsLeft =>
                {
                    if (secondsLeft == int.MinValue)
                        countdown.HideLoadingMessage();
                    else
                        countdown.LoadingMessage = $"Collection starts in {secondsLeft} s";
                }));
            }
            else
            {
                _applicationState.State = ApplicationState.Stream;
                await RfPipeline.StartStreamAsync();
            }
        }

        /// <summary>
        /// Stops and disarms. A run stopped before its start trigger holds no data and returns to
        /// Idle; otherwise the stored recording is shown (PostStream).
        /// </summary>
        private async Task StopRecordingAsync()
        {
            RfPipeline.DelsysPipeline.CollectionComplete -= OnCollectionComplete;
            RfPipeline.CollectionDataReady -= OnTriggeredDataReady;
            var nextState = _applicationState.State == ApplicationState.Stream ? ApplicationState.PostStream : ApplicationState.Idle;
            HideLoadingOverlay();

            await RfPipeline.StopStreamAsync();

            _applicationState.State = nextState;
            StreamCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised on the pipeline's thread; the stop runs on the UI thread like a press of Stop.
        /// </summary>
        private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
        {
            Application.Current.Dispatcher.InvokeAsync(StopRecordingAsync);
        }

        /// <summary>
        /// The first data after arming means the start trigger fired.
        /// </summary>
        private void OnTriggeredDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            RfPipeline.CollectionDataReady -= OnTriggeredDataReady;
            Application.Current.Dispatcher.Invoke(() =>
            {
                HideLoadingOverlay();
                _applicationState.State = ApplicationState.Stream;
            });
        }

        private void HideLoadingOverlay()
        {
            if (_overlay.Content is LoadingOverlayViewModel)
                _overlay.Hide();
        }

        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationStateViewModel.State) || e.PropertyName == nameof(ApplicationStateViewModel.IsSensorListIdle))
            {
                _signalPreviewCommand.InvokeCanExecuteChanged();
                _startStopCommand.InvokeCanExecuteChanged();
            }
        }
    }
}
