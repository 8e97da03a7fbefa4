/*
 * Control panel for post plots, built on the shared custom-plots panel with a "Go To Bounds (F2)"
 * label and false passed to the base. It acts on the plotter's customPlotsPost list and tracks
 * CanResetView: a collection mode change turns reset on, and performing a reset turns it off.
 */
using System;
using System.Collections.Generic;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Utility;
using Plotter.ViewModel;
namespace Plotter.ViewModel.PlotControls
{
    class PostPlotsControlPanelViewModel : CustomPlotsControlPanelViewModel
    {

        public PostPlotsControlPanelViewModel(PlotterViewModel plotterViewModel, Action<string> addEvent, Action<string> addMetricIndicator) : base(plotterViewModel, addEvent, addMetricIndicator, "Go To Bounds (F2)", false)
        {
        }

		public override void OnCollectionModeChanged(object sender, EventArgs e)
        {
            CanResetView = true;
        }

        protected override List<CustomStackedPlotViewModel> GetStackedPlots()
        {
            return _plotterViewModel.customPlotsPost;
        }

        /// <summary>
        /// Zooms each post plot to fit its data, turns Y auto-scale back on, and disables reset
        /// until the next collection mode change.
        /// </summary>
        public override void OnResetView(object commandParameter)
        {
            foreach (CustomStackedPlotViewModel csp in GetStackedPlots())
            {
                csp.PlotViewModel.ViewportManager.InvalidateParentSurface(SciChart.Charting.Model.DataSeries.RangeMode.ZoomToFit);
            }

            IsYAxisAutoScale = true;
            CanResetView = false;
        }

        public override void OnAddX1Cursor(object commandParameter)
        {
            base.OnAddX1(commandParameter);
        }

        public override void OnAddX2Cursor(object commandParameter)
        {
            base.OnAddX2(commandParameter);
        }

        /// <summary>
        /// Undo and redo both use only the zoom history of the first plot in the first stacked
        /// plot, so customPlotsPost and that Plots list must be non-empty.
        /// </summary>
        public override void OnUndoCommand(object commandParameter)
        {
            _plotterViewModel.customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager.Undo();            
        }

        public override void OnRedoCommand(object commandParameter)
        {
            _plotterViewModel.customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager.Redo();            
        }
    }
}
