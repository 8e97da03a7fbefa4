/*
 * Code-behind for the plot control that, besides loading its XAML, hands itself to its
 * PlotViewModel whenever the data context changes.
 */
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.MainViewTab;
using Plot_and_Store.ViewModel.Plots;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plot
{
    /// <summary>
    /// Interaction logic for PlotView.xaml
    /// </summary>
    public partial class PlotView : UserControl
    {
        public PlotView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other data contexts, null included, are ignored, so that view model receives no
            // reference to this view.
            if (DataContext is PlotViewModel vm) {
                vm.SetPlotView(this);
            }
        }
    }
}
