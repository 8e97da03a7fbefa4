/*
 * Code-behind for a plot control panel. When its DataContext becomes a view model whose x-axis
 * controls are hidden, it reshapes its grid columns so the x-axis slider and the range display
 * take no space.
 */
using Plotter.ViewModel.PlotControls;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for CustomPlotsControlPanel.xaml
    /// </summary>
    public partial class CustomPlotsControlPanel : UserControl
    {
        public CustomPlotsControlPanel()
        {
            // Subscribed before InitializeComponent so that DataContext changes made while the
            // XAML loads are also seen.
            DataContextChanged += CustomPlotsControlPanel_DataContextChanged;
            InitializeComponent();
        }

        private void CustomPlotsControlPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CustomPlotsControlPanelViewModel vm = this.DataContext as CustomPlotsControlPanelViewModel;
            // This only collapses columns. A later view model that shows the x-axis controls does
            // not restore them.
            if (vm != null && !vm.IsXAxisControlsVisible)
            {
                // The freed width is split evenly, with the x-axis column and the reset-button
                // column each at 1*.
                xAxisColumn.Width = new GridLength(1.0, GridUnitType.Star);
                resetViewButtonColumn.Width = new GridLength(1.0, GridUnitType.Star);
                xAxisSliderColumn.Width = new GridLength(0);
                xAxisRangeDisplayColumn.Width = new GridLength(0);
                resetViewButton.Margin = new Thickness(0);
            }
        }
    }
}
