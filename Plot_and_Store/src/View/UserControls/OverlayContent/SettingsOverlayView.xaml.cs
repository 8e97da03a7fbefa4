/*
 * Code-behind for the settings overlay control; it adds nothing beyond the InitializeComponent
 * call that builds the XAML-defined element tree.
 */
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for SettingsOverlayView.xaml
    /// </summary>
    public partial class SettingsOverlayView : UserControl
    {
        public SettingsOverlayView()
        {
            InitializeComponent();
        }
    }
}
