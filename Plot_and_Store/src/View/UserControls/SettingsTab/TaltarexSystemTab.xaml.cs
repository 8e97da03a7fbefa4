/*
 * Code-behind for a settings tab that only builds its XAML-defined content in the constructor,
 * with nothing else added.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.SettingsTab
{
    /// <summary>
    /// Interaction logic for TaltarexSystemTab.xaml
    /// </summary>
    public partial class TaltarexSystemTab : UserControl
    {
        public TaltarexSystemTab()
        {
            InitializeComponent();
        }
    }
}
