/*
 * Wraps one SingleSurfacePlot as a BaseStackedPlot by adding it to the plotContainer from its
 * XAML, so it can go where CustomStackedPlot expects a BaseStackedPlot.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for SingleSurfaceStackedPlot.xaml
    /// </summary>
    public partial class SingleSurfaceStackedPlot : BaseStackedPlot
    {
        public SingleSurfaceStackedPlot(SingleSurfacePlot plot)
        {
            InitializeComponent();
            plotContainer.Children.Add(plot);
        }
    }
}
