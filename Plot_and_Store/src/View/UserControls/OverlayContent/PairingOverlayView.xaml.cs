/*
 * Code-behind whose constructor only builds the control from its XAML via InitializeComponent; no
 * other behavior lives in this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for PairingOverlayView.xaml
    /// </summary>
    public partial class PairingOverlayView : UserControl
    {
        public PairingOverlayView()
        {
            InitializeComponent();
        }
    }
}
