/*
 * Event data for a full-screen change: the on/off flag, the stacked plot shown and a surface-plot
 * view model.
 */
using System;
using Plotter.ViewModel.Plots;
using Plotter.View.Plots;

namespace Plotter.Events
{
    public class FullScreenEvent : EventArgs
    {
        public bool isFullScreen { set; get; }
        public CustomStackedPlot fullscreenplot { set; get; }
        public SingleSurfacePlotViewModel SingleSurfacePlotViewModel;
    }
}
