/*
 * Code-behind for a settings tab whose constructor only loads its XAML layout; no other logic is
 * declared.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab
{
    /// <summary>
    /// Interaction logic for LicenseInfoTab.xaml
    /// </summary>
    public partial class LicenseInfoTab : UserControl
    {
        public LicenseInfoTab()
        {
            InitializeComponent();
        }
    }
}
