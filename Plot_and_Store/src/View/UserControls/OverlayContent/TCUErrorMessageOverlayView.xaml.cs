/*
 * Code-behind that only initializes the XAML-defined component in its constructor; the class holds
 * no state or event handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for TCUErrorMessageOverlayView.xaml
    /// </summary>
    public partial class TCUErrorMessageOverlayView : UserControl
    {
        public TCUErrorMessageOverlayView()
        {
            InitializeComponent();
        }
    }
}
