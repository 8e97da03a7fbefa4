namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for MultiSurfaceStackedPlot.xaml
    /// </summary>
    public partial class MultiSurfaceStackedPlot : BaseStackedPlot
    {
        /// <summary>
        /// One chart surface per row, stacked in a single column.
        /// </summary>
        public MultiSurfaceStackedPlot()
        {
            InitializeComponent();
        }
    }
}
