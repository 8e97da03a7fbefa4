/*
 * Code-behind for an editable sensor channel control; it only loads its XAML layout, and its
 * behaviour comes from the markup and bindings.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for editablesensorchannelview.xaml
    /// </summary>
    internal partial class EditableSensorChannelView : UserControl
    {
        public EditableSensorChannelView()
        {
            InitializeComponent();
        }
    }
}
