/*
 * Code-behind for a sensor channel control that only loads its XAML layout; the markup's bindings
 * supply what it shows.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for sensorchannelview.xaml
    /// </summary>
    internal partial class SensorChannelView : UserControl
    {
        public SensorChannelView()
        {
            InitializeComponent();
        }
    }
}
