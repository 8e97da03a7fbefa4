/*
 * WPF user control code-behind whose constructor only builds the visual tree defined in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for PlotCollectionView.xaml
    /// </summary>
    public partial class PlotCollectionView : UserControl
    {
        public PlotCollectionView()
        {
            InitializeComponent();
        }
    }
}
