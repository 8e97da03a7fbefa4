/*
 * Shows a license warning window whose bound content comes from a view model built from the days
 * remaining and whether the license is a trial.
 */
using Plot_and_Store.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View
{
    /// <summary>
    /// Interaction logic for LicenseWarningWindow.xaml
    /// </summary>
    public partial class LicenseWarningWindow : Window
    {
        public LicenseWarningWindow(int daysRemaining, bool isTrial)
        {
            InitializeComponent();
            var vm = new LicenseWarningWindowViewModel(daysRemaining, isTrial);
            DataContext = vm;
        }
    }
}
