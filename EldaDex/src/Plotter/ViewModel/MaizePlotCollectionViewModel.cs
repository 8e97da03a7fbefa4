/*
 * Gives each Maize plot its own column: plot i goes to column i, so SetPlots needs no more plots
 * than the count given to the constructor.
 */
using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.View.Plots;
using System.Collections.Generic;

namespace EldaDex.Plotter.ViewModel
{
    internal class MaizePlotCollectionViewModel : PlotCollectionViewModel
    {
        private int _currentPlotCount;

        public MaizePlotCollectionViewModel(int plotCount) : base(plotCount)
        {
            _currentPlotCount = 0;
        }

        public override void SetPlots(List<CustomStackedPlot> plots)
        {
            ClearPlots();
            _currentPlotCount = 0;

            foreach(var plot in plots)
            {
                AddPlotToColumn(plot, _currentPlotCount++);
            }
        }
    }
}
