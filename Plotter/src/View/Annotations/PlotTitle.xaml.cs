using SciChart.Charting.Visuals.Annotations;

namespace Plotter.View.Annotations
{
    /// <summary>
    /// Interaction logic for PlotTitle.xaml
    /// </summary>
    public partial class PlotTitle : CustomAnnotation
    {
        /// <summary>
        /// Annotation whose content is defined in PlotTitle.xaml.
        /// </summary>
        public PlotTitle()
        {
            InitializeComponent();
        }
    }
}
