/*
 * Code-behind for a settings tab; apart from calling InitializeComponent, the class declares no
 * members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab
{
    /// <summary>
    /// Interaction logic for UserLicenseInfoTab.xaml
    /// </summary>
    public partial class UserLicenseInfoTab : UserControl
    {
        public UserLicenseInfoTab()
        {
            InitializeComponent();
        }
    }
}
