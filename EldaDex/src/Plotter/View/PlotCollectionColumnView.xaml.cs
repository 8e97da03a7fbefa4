/*
 * Code-behind for a WPF user control that adds no logic; its constructor only loads the layout
 * declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for PlotCollectionColumnView.xaml
    /// </summary>
    public partial class PlotCollectionColumnView : UserControl
    {
        public PlotCollectionColumnView()
        {
            InitializeComponent();
        }
    }
}
