/*
 * Control bar for use without a streaming API: it shows the state text and panels and a fixed
 * stream length taken from the already plotted post-collection data.
 */
using SciChart.Charting.Model.DataSeries;
using System;
using EldaDex.Plotter;
using Plot_and_Store.View.UserControls.Plot;

namespace Plot_and_Store.ViewModel.Plots
{
    internal class NoStreamingPlotsControlBarViewModel : Abstract.PlotsControlBarViewModelBase
    {
        public NoStreamingPlotsControlBarViewModel(ApplicationStateViewModel applicationState, PlotterBridge plotter, PlotView plotView)
            : base(applicationState, plotter, plotView)
        {
            // The initial layout is built from the current state first; the timer is then set from
            // the plotted data.
            UpdatePlotsControlBar();
            InitStreamTimer();
        }

        private void InitStreamTimer()
        {
            if (_plotter.PlotterViewModel.customPlotsPost.Count > 0)
            {
                // The length is the largest X value of the first series of the first post plot,
                // rounded to whole seconds; e.g. 12.6 becomes 13 and is shown as 00:00:13.
                int currentStreamLength = (int)Math.Round((double)((DataSeries<double, double>)_plotter.PlotterViewModel.customPlotsPost[0].PlotViewModel.XyDataSeriesList[0]).XMax);
                // Assigned to the field directly, bypassing the StreamTimer setter, so no change
                // notification is raised and the initial timer is not unsubscribed.
                _streamTimer = new StreamTimerViewModel(currentStreamLength);
            }
        }
    }
}
