/*
 * Provides a whole-second stream duration text. One constructor follows a live pipeline and adds
 * elapsed time for every data-ready event; the other only shows a fixed length and subscribes to
 * nothing, so Unsubscribe does nothing for it.
 */
using System;
using SolmeLix.Events;
using EldaDex.API;
using DelsysWPFToolkit.BaseClasses;

namespace Plot_and_Store.ViewModel.Plots
{
    internal class StreamTimerViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Duration represented by one frame; multiplied by the frame throughput to get the time
        /// each data event adds.
        /// </summary>
        private const double TALTAREX_FRAME_LENGTH_SECONDS = 0.0135d;
        private readonly int _frameThroughput;
        private readonly RfPipelineController _pipelineController;
        private double _currentStreamLength = 0d;
        private int _previousWholeSecond;

        public StreamTimerViewModel(RfPipelineController pipelineController)
        {
            _pipelineController = pipelineController;
            // Throughput is read once here, so every later event is counted with this value.
            _frameThroughput = _pipelineController.DelsysPipeline.GetFrameThroughput();
            _pipelineController.CollectionDataReady += OnCollectionDataReady;
        }

        public StreamTimerViewModel(int streamTimeInSeconds)
        {
            // Only the displayed second is set; no pipeline is attached, so this value never
            // changes.
            _previousWholeSecond = streamTimeInSeconds;
        }

        /// <summary>
        /// The "c" format on a whole number of seconds gives hh:mm:ss, e.g. 65 s shows as 00:01:05.
        /// </summary>
        public string StreamTimeLength => $"{TimeSpan.FromSeconds(_previousWholeSecond):c}";

        private void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            // Time accumulates as a double and is truncated to whole seconds; e.g. with a
            // throughput of 10 each event adds 0.135 s, and the eighth event reaches 1.08 s,
            // raising the text change for second 1.
            _currentStreamLength += _frameThroughput * TALTAREX_FRAME_LENGTH_SECONDS;
            int currentWholeSecond = (int)_currentStreamLength;
            // The text is announced once per new whole second rather than on every event.
            if (_previousWholeSecond < currentWholeSecond)
            {
                _previousWholeSecond = currentWholeSecond;
                RaisePropertyChanged(nameof(StreamTimeLength));
            }
        }

        public void Unsubscribe()
        {
            if (_pipelineController != null)
            {
                _pipelineController.CollectionDataReady -= OnCollectionDataReady;
            }
        }
    }
}
