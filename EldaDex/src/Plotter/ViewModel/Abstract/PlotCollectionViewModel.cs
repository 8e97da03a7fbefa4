/*
 * Base for a group of plot columns. The constructor creates the view and a fixed number of column
 * view models, adding each column's view to the group's panel in creation order. Subclasses decide
 * in SetPlots which column each plot goes to, through AddPlotToColumn.
 */
using EldaDex.Plotter.View;
using Plotter.View.Plots;
using System.Collections.Generic;

namespace EldaDex.Plotter.ViewModel.Abstract
{
    internal abstract class PlotCollectionViewModel
    {
        #region Member Variables

        protected readonly List<PlotCollectionColumnViewModel> _columns;

        #endregion
        #region Properties

        public int NumberOfColumns { get => _columns.Count; }
        public PlotCollectionView View { get; }

        #endregion
        #region Constructor

        public PlotCollectionViewModel(int numberOfColumns)
        {
            _columns = new List<PlotCollectionColumnViewModel>();

            var view = new PlotCollectionView();
            view.DataContext = this;
            View = view;

            for(int i = 0; i < numberOfColumns; i++)
            {
                var column = new PlotCollectionColumnViewModel();
                View.Columns.Children.Add(column.View);
                _columns.Add(column);
            }
        }

        #endregion
        #region Public Methods

        public abstract void SetPlots(List<CustomStackedPlot> plots);

        #endregion
        #region Protected Methods

        /// <summary>
        /// columnIndex must be below NumberOfColumns; it indexes _columns, whose order a subclass
        /// may change.
        /// </summary>
        protected void AddPlotToColumn(CustomStackedPlot plot, int columnIndex)
        {
            _columns[columnIndex].AddPlot(plot);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Empties every column but keeps the columns and their views.
        /// </summary>
        public void ClearPlots()
        {
            foreach(var column in _columns)
            {
                column.ClearPlots();
            }
        }

        #endregion
    }
}
