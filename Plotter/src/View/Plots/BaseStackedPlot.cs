/*
 * Empty UserControl base type shared by stacked plot views such as SingleSurfaceStackedPlot.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Plots
{
    public class BaseStackedPlot : UserControl
    {
        public BaseStackedPlot()
        {
        }
    }
}
