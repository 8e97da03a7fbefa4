/*
 * Shows one SciChart surface for a SingleSurfacePlotViewModel in a given grid row, with an
 * optional metrics pane beside it. The constructor sets the row, loads the XAML, binds the view
 * model and hands it the XAML's axes panel template for both sides, then starts with metrics
 * collapsed. Setting AreMetricsExpanded adds or removes the metrics column and pane in mainGrid
 * and moves the plot between columns.
 */
using Plotter.ViewModel;
using Plotter.ViewModel.Plots;
using SciChart.Charting;
using SciChart.Charting.Visuals.Axes;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Plotter.View.Plots
{
    /// <summary>
    /// Interaction logic for SingleSurfacePlot.xaml
    /// </summary>
    public partial class SingleSurfacePlot : UserControl
    {
        public List<ChannelPlotterViewModel> allChannels = new List<ChannelPlotterViewModel>();
        public SingleSurfacePlot(SingleSurfacePlotViewModel dataContext, int rowIndex)
        {
            // This attached row takes effect once the control is placed in a parent Grid.
            Grid.SetRow(this, rowIndex);

            this.InitializeComponent();

            this.DataContext = dataContext;

            // The resource comes from the XAML, so this lookup must follow InitializeComponent.
            dataContext.LeftAxesPanelTemplate = (ItemsPanelTemplate)this.Resources["defaultAxesPanelTemplate"];
            dataContext.RightAxesPanelTemplate = (ItemsPanelTemplate)this.Resources["defaultAxesPanelTemplate"];
            AreMetricsExpanded = false;
            // The setter skips unchanged values and the field already starts false, so this
            // explicit call is what first takes the metrics column and pane out of mainGrid.
            UpdateMetricsVisibility(AreMetricsExpanded);
        }

        private bool _areMetricsExpanded;
        public bool AreMetricsExpanded
        {
            get => _areMetricsExpanded;
            set
            {
                // The guard stops the column and pane from being inserted or removed twice.
                if (_areMetricsExpanded != value)
                {
                    _areMetricsExpanded = value;
                    UpdateMetricsVisibility(AreMetricsExpanded);
                }
            }
        }

        /// <summary>
        /// This is a direct cast, so an x axis that is not a NumericAxis throws
        /// InvalidCastException.
        /// </summary>
        public NumericAxis XAxis => (NumericAxis)plotSurface.XAxis;

        private void UpdateMetricsVisibility(bool areVisible)
        {
            if (areVisible)
            {
                // Inserting at 0 shifts the existing columns by one. The plot container then goes
                // to column 2, with column 1 between it and the metrics pane.
                mainGrid.ColumnDefinitions.Insert(0, metricsPanelColumn);
                mainGrid.Children.Add(metricsPane);
                Grid.SetColumn(metricsPane, 0);
                Grid.SetColumn(plotContainer, 2);
            }
            else
            {
                // This undoes the insertion, and the plot returns to the first column.
                mainGrid.ColumnDefinitions.Remove(metricsPanelColumn);
                mainGrid.Children.Remove(metricsPane);
                Grid.SetColumn(plotContainer, 0);
            }
        }
    }
}
