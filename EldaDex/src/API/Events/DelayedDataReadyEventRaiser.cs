/*
 * Holds back incoming data-ready events until a delay has passed, then forwards each later event
 * to the supplied callback. Elapsed time is not read from a clock; each held-back event moves the
 * timer forward by a fixed frame length times the frame throughput. Subclasses can override the
 * forwarding and timer steps.
 */
using System;
using SolmeLix.Events;

namespace EldaDex.API.Events
{
    internal class DelayedDataReadyEventRaiser
    {
        private const double TALTAREX_FRAME_LENGTH_SECONDS = 0.0135;

        private readonly Action<object, ComponentDataReadyEventArgs> _raiseDataReady;
        private readonly int _frameThroughput;

        protected double _currentTime = 0;

        public DelayedDataReadyEventRaiser(int delayTime, int frameThroughput, Action<object, ComponentDataReadyEventArgs> raiseDataReady)
        {
            DelayTime = delayTime;
            _frameThroughput = frameThroughput;
            _raiseDataReady = raiseDataReady;
        }

        public int DelayTime { get; }

        protected virtual void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            _raiseDataReady.Invoke(sender, e);
        }

        protected virtual void UpdateTimer()
        {
            // For example, a throughput of 10 adds 10 × 0.0135 = 0.135 seconds for each event.
            _currentTime += _frameThroughput * TALTAREX_FRAME_LENGTH_SECONDS;
        }

        public void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            // Only events that arrive once the timer has reached the delay are forwarded, and each
            // earlier event is dropped after it moves the timer.
            bool timerFinished = DelayTime <= _currentTime;
            if (timerFinished)
                RaiseDataReady(sender, e);
            else
                UpdateTimer();
        }
    }
}
