/*
 * Adds progress reports to the delayed raiser. Each time the timer passes a new whole second, it
 * reports the seconds left before the delay ends. When forwarding begins, it reports int.MinValue
 * once as an end marker, and then passes every event on.
 */
using System;
using SolmeLix.Events;

namespace EldaDex.API.Events
{
    internal class ProgressReportingDelayedDataReadyEventRaiser : DelayedDataReadyEventRaiser
    {
        private readonly IProgress<int> _progressReporter;

        /// <summary>
        /// Starting at int.MinValue makes the very first timer update report, even when it is still
        /// within second 0.
        /// </summary>
        private int _previousWholeSecond = int.MinValue;
        private bool _hasReportedTimerFinishing = false;

        public ProgressReportingDelayedDataReadyEventRaiser(IProgress<int> progressReporter, int delayTime, int frameThroughput, Action<object, ComponentDataReadyEventArgs> raiseDataReady)
            : base(delayTime, frameThroughput, raiseDataReady)
        {
            _progressReporter = progressReporter;
        }

        protected override void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            if (!_hasReportedTimerFinishing)
            {
                _progressReporter.Report(int.MinValue);
                _hasReportedTimerFinishing = true;
            }
            base.RaiseDataReady(sender, e);
        }

        protected override void UpdateTimer()
        {
            base.UpdateTimer();
            int wholeSeconds = (int)_currentTime;
            if (_previousWholeSecond < wholeSeconds)
            {
                _previousWholeSecond = wholeSeconds;
                // For example, a delay of 5 with the timer at 2.03 reports 3.
                _progressReporter.Report(DelayTime - _previousWholeSecond);
            }
        }
    }
}
