/*
 * Holds the plot area's control bar view model for binding. The view must register itself through
 * SetPlotView before SetPlotControls is used. SetPlotControls passes that view to a factory that
 * builds either a streaming or a non-streaming control bar.
 */
using System;
using SolmeLix.Bridge;
using EldaDex.Plotter;
using DelsysWPFToolkit.BaseClasses;
using Plot_and_Store.View.UserControls.Plot;
using Plot_and_Store.ViewModel.Plots;
using Plot_and_Store.ViewModel.Plots.Abstract;

namespace Plot_and_Store.ViewModel
{
    class PlotViewModel : PropertyChangedBase
    {
        private readonly DelsysParameters _delsysParameters;
        private readonly PlotterBridge _plotter;
        private PlotsControlBarViewModelBase _plotsControlBarViewModel;
        private PlotView _plotView;

        public PlotViewModel(DelsysParameters delsysParameters, PlotterBridge plotter)
        {
            _delsysParameters = delsysParameters;
            _plotter = plotter;
        }

        public PlotsControlBarViewModelBase PlotsControlBarViewModel
        {
            get => _plotsControlBarViewModel;
            set => SetProperty(ref _plotsControlBarViewModel, value);
        }

        /// <summary>
        /// Also hands the view's plot panel to the shared parameters, so the plotter draws into
        /// this view.
        /// </summary>
        public void SetPlotView(PlotView plotView)
        {
            _plotView = plotView;
            _delsysParameters.PlotterUserControlContainer = _plotView.plotPanel;
        }

        /// <summary>
        /// Uses the view from SetPlotView; if none was set yet, the factory receives null.
        /// </summary>
        public void SetPlotControls(Func<PlotView, PlotsControlBarViewModelBase> getPlotControlsViewModel)
        {
            PlotsControlBarViewModel = getPlotControlsViewModel(_plotView);
        }
    }
}
