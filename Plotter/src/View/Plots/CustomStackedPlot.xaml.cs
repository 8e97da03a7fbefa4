/*
 * Hosts a stacked plot view inside the plotContainer panel from its XAML. The constructor adds the
 * first view.
 */
using PelsaLia;
using Plotter.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for CustomStackedPlot.xaml
    /// </summary>
    public partial class CustomStackedPlot : UserControl
    {
        public CustomStackedPlot(BaseStackedPlot plotView)
        {
            InitializeComponent();
            plotContainer.Children.Add(plotView);

        }

        public void FillSinglePlot(BaseStackedPlot plotView)
        {
            // Clearing first keeps the container at one child, so the new view replaces the old
            // one.
            plotContainer.Children.Clear();
            plotContainer.Children.Add(plotView);

        }

    }
}
