/*
 * Code-behind for a view with two areas: Maize collections pile up in one container, while the
 * Avanti container holds only the most recent collection. Each area's grid column gets a star
 * width equal to a column count.
 */
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for AllPlotCollectionsView.xaml
    /// </summary>
    public partial class AllPlotCollectionsView : UserControl
    {
        private int _maxMaizeCollectionWidth;

        public AllPlotCollectionsView()
        {
            InitializeComponent();
            
            _maxMaizeCollectionWidth = 0;
        }

        public void AddMaizeCollection(PlotCollectionView collection, int collectionWidth)
        {
            MaizePlotCollectionsContainer.Children.Add(collection);

            // The Maize area grows to the widest collection seen and never shrinks; Maize width 3
            // beside Avanti width 2 gives a 3*:2* split.
            if(collectionWidth > _maxMaizeCollectionWidth)
            {
                _maxMaizeCollectionWidth = collectionWidth;
                MaizeColumn.Width = new System.Windows.GridLength(_maxMaizeCollectionWidth, System.Windows.GridUnitType.Star);
            }
        }

        public void AddAvantiCollection(PlotCollectionView collection, int collectionWidth)
        {
            AvantiPlotCollectionsContainer.Children.Clear();
            AvantiPlotCollectionsContainer.Children.Add(collection);
            AvantiColumn.Width = new System.Windows.GridLength(collectionWidth, System.Windows.GridUnitType.Star);
        }
    }
}
