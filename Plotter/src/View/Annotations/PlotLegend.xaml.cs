/*
 * A SciChart custom annotation whose visual content comes from its XAML markup, loaded by
 * InitializeComponent in the constructor.
 */
using SciChart.Charting.Visuals.Annotations;
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    /// <summary>
    /// Interaction logic for PlotLegend.xaml
    /// </summary>
    public partial class PlotLegend : CustomAnnotation
    {
        public PlotLegend()
        {
            InitializeComponent();
        }


    }
}
