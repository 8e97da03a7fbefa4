/*
 * Control panel for live mode. It hands the plotter's customPlots to the base class and enables
 * Reset View whenever the collection mode changes. On reset, it sends every plot's viewport back
 * to the live trace and disables the button again. Undo and redo do nothing here, and the X1/X2
 * cursor entry points forward to the base marker handlers.
 */
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.ViewModel.PlotControls
{
    class LivePlotsControlPanelViewModel : CustomPlotsControlPanelViewModel
    {
        /// <summary>
        /// Passes the reset button text and requests visible x-axis controls.
        /// </summary>
        public LivePlotsControlPanelViewModel(PlotterViewModel plotterViewModel, Action<string> addEvent, Action<string> addMetricIndicator) 
            : base(plotterViewModel, addEvent, addMetricIndicator, "Go To Live Trace (F2)", true)
        {
        }

        /// <summary>
        /// Returns the plotter's list itself, so plots added to or removed from it are seen by the
        /// next base-class loop.
        /// </summary>
        protected override List<CustomStackedPlotViewModel> GetStackedPlots()
        {
            return _plotterViewModel.customPlots;
        }

        public override void OnCollectionModeChanged(object sender, EventArgs e)
        {
            CanResetView = true;
        }
        /// <summary>
        /// CanResetView is set false after every plot returns to live, so the button stays disabled
        /// until the next OnCollectionModeChanged.
        /// </summary>
        public override void OnResetView(object commandParameter)
        {
            foreach (var plot in GetStackedPlots())
            {
                plot.PlotViewModel.ViewportManager.GoToLiveTrace();
            }
            CanResetView = false;
        }
        public override void OnAddX1Cursor(object commandParameter)
        {
            OnAddX1(commandParameter);
        }
        public override void OnAddX2Cursor(object commandParameter)
        {
            OnAddX2(commandParameter);
        }
        public override void OnUndoCommand(object commandParameter)
        {
            // Not Supported in Live Mode
            return;
        }
        public override void OnRedoCommand(object commandParameter)
        {
            // Not Supported in Live Mode
            return;
        }
    }
}
