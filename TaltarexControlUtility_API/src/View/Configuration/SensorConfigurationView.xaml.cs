/*
 * Code-behind for the public sensor configuration control; its constructor only loads the layout
 * declared in the XAML markup.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for sensorconfigurationview.xaml
    /// </summary>
    public partial class SensorConfigurationView : UserControl
    {
        public SensorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
