/*
 * Code-behind for the loading overlay control: the constructor just calls InitializeComponent to
 * build the XAML-declared tree, and the class adds no further logic.
 */
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for LoadingOverlayView.xaml
    /// </summary>
    public partial class LoadingOverlayView : UserControl
    {
        public LoadingOverlayView()
        {
            InitializeComponent();
        }
    }
}
