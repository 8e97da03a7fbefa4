/*
 * Owns the top-level plot area. The constructor replaces whatever the given panel held with a new
 * AllPlotCollectionsView, and each added collection goes both to that view and to a list that
 * Clear uses.
 */
using EldaDex.Plotter.View;
using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.View.Plots;
using System.Collections.Generic;
using System.Windows.Controls;

namespace EldaDex.Plotter.ViewModel
{
    internal class AllPlotCollectionsViewModel
    {
        private readonly AllPlotCollectionsView _view;
        private readonly List<PlotCollectionViewModel> _plotCollections;


        public AllPlotCollectionsViewModel(Grid plotPanel)
        {
            var view = new AllPlotCollectionsView();
            view.DataContext = this;
            _view = view;

            plotPanel.Children.Clear();
            plotPanel.Children.Add(_view);

            _plotCollections = new List<PlotCollectionViewModel>();
        }

        public void AddPlotCollection(MaizePlotCollectionViewModel plotCollection)
        {
            _plotCollections.Add(plotCollection);
            _view.AddMaizeCollection(plotCollection.View, plotCollection.NumberOfColumns);
        }

        /// <summary>
        /// The view shows only the latest Avanti collection, but the list keeps earlier ones, so
        /// Clear also empties those.
        /// </summary>
        public void AddPlotCollection(AvantiPlotCollectionViewModel plotCollection)
        {
            _plotCollections.Add(plotCollection);
            _view.AddAvantiCollection(plotCollection.View, plotCollection.NumberOfColumns);
        }

        /// <summary>
        /// Removes plots only; the collections stay registered and on screen.
        /// </summary>
        public void Clear()
        {
            foreach(var collection in _plotCollections)
            {
                collection.ClearPlots();
            }
        }
    }
}
