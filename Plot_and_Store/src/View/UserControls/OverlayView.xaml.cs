/*
 * Code-behind for the overlay control, limited to loading its XAML layout in the constructor.
 */
using Plot_and_Store.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for OverlayView.xaml
    /// </summary>
    public partial class OverlayView : UserControl
    {
        public OverlayView()
        {
            InitializeComponent();
        }
    }
}
