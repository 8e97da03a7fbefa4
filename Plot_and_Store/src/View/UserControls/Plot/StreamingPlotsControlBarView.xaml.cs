/*
 * Code-behind for the streaming plots control bar; the constructor only calls InitializeComponent,
 * and no fields, properties or handlers are added here.
 */
using Plot_and_Store.ViewModel.Plots.Abstract;
using Plot_and_Store.ViewModel.Plots;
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
            InitializeComponent();
        }
    }
}
