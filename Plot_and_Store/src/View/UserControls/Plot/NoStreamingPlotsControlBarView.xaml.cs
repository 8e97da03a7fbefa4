/*
 * Code-behind whose constructor only loads the XAML layout via InitializeComponent; the class
 * declares no fields, properties or event handlers of its own.
 */
using Plot_and_Store.ViewModel.Plots.Abstract;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plot
{
    /// <summary>
    /// Interaction logic for NoStreamingPlotsControlBarView.xaml
    /// </summary>
    public partial class NoStreamingPlotsControlBarView : UserControl
    {
        public NoStreamingPlotsControlBarView()
        {
            InitializeComponent();
        }
    }
}
