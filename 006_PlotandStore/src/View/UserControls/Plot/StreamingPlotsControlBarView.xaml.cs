using Plot_and_Store.ViewModel.Plot.Abstract;
using Plot_and_Store.ViewModel.Plot.StreamingPlot;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Plot
{
    /// <summary>
    /// Interaction logic for StreamingPlotsControlBarView.xaml
    /// </summary>
    public partial class StreamingPlotsControlBarView : UserControl
    {
        public StreamingPlotsControlBarView()
        {
            // Loads the streaming control bar's XAML content.
            InitializeComponent();
        }
    }
}
