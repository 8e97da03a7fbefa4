/*
 * Code-behind for a sensor channel group control that loads its XAML and passes the select-all
 * checkbox click to the SensorChannelGroupViewModel held as DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for sensorchannelgroupview.xaml
    /// </summary>
    internal partial class SensorChannelGroupView : UserControl
    {
        public SensorChannelGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Click fires for user clicks, so the view model hears of each select-all click.
        /// </summary>
        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {

            (DataContext as ViewModel.Configuration.SensorChannelGroupViewModel).OnSelectAllCheckboxClicked();
        }
    }
}
