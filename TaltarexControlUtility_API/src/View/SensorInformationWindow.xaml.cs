/*
 * Code-behind for a sensor information window that only loads its XAML layout.
 */
using System.Windows;

namespace TaltarexControlUtility_API.View
{
    public partial class SensorInformationWindow : Window
    {
        public SensorInformationWindow()
        {
            InitializeComponent();
        }
    }
}
