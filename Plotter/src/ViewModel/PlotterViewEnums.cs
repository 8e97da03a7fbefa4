/*
 * Enums for plot view state: whether the view is Scrolling or Static, and whether Default or
 * Custom plots are used.
 */
using System.Windows;
using System.Windows.Threading;
using Plotter.ViewModel.Plots;
using Plotter.Model;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.PlotControls;
using Plotter.Events;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using Plotter.ViewModel.Utility;

namespace Plotter.ViewModel
{
    public enum ViewState { Scrolling, Static };

    public enum PlotView { Default, Custom };
}
