/*
 * Lays out Avanti plots in a near-square grid of at most four columns, balancing the columns by
 * how many single charts they hold. SetPlots sorts the plots largest first, places each one in the
 * currently lightest column, then orders the columns heaviest first.
 */
using System;
using System.Collections.Generic;
using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.View.Plots;
using Plotter.ViewModel.Plots;

namespace EldaDex.Plotter.ViewModel
{
    internal class AvantiPlotCollectionViewModel : PlotCollectionViewModel
    {
        private const int MAX_NUMBER_COLUMNS = 4;

        public AvantiPlotCollectionViewModel(int plotCount) : base(GetNumberOfColumns(plotCount))
        {
        }

        public override void SetPlots(List<CustomStackedPlot> plots)
        {
            ClearPlots();
            // Sorts the caller's list in place, descending by chart count.
            plots.Sort(ComparePlots);

            foreach(var plot in plots)
            {
                // Greedy fill: plots of 3, 2, 2 and 1 charts in two columns go to columns 0, 1, 1
                // and 0, ending with 4 charts in each.
                AddPlotToColumn(plot, GetLeastSinglePlotsColumnIndex());
            }

            // Reorders only the list, so later index lookups see the heaviest column first.
            _columns.Sort(CompareColumns);
        }

        private int CompareColumns(PlotCollectionColumnViewModel col1, PlotCollectionColumnViewModel col2)
        {
            int result = col1.NumberOfSinglePlots - col2.NumberOfSinglePlots;
            return -1 * result;
        }

        private int ComparePlots(CustomStackedPlot plot1, CustomStackedPlot plot2)
        {
            BaseStackedPlotViewModel plot1VM = GetStackedPlotViewModel(plot1);
            BaseStackedPlotViewModel plot2VM = GetStackedPlotViewModel(plot2);

            int result = plot1VM.NumberOfCharts - plot2VM.NumberOfCharts;
            return -1 * result;
        }

        private BaseStackedPlotViewModel GetStackedPlotViewModel(CustomStackedPlot plot)
        {
            return (plot.DataContext as CustomStackedPlotViewModel).PlotViewModel;
        }

        /// <summary>
        /// On a tie, the lowest index wins.
        /// </summary>
        private int GetLeastSinglePlotsColumnIndex()
        {
            int  colIndex = 0;

            for(int i = 1; i < _columns.Count; i++)
            {
                if(_columns[i].NumberOfSinglePlots < _columns[colIndex].NumberOfSinglePlots)
                    colIndex = i;
            }

            return colIndex;
        }

        private static int GetNumberOfColumns(int numberOfPlots)
        {
            // 5 plots give √5 ≈ 2.24, so 3 columns; 20 plots give 5, capped at 4.
            int numberOfColumns = (int)Math.Ceiling(Math.Sqrt(numberOfPlots));
            return numberOfColumns > MAX_NUMBER_COLUMNS ? MAX_NUMBER_COLUMNS : numberOfColumns;
        }
    }
}
